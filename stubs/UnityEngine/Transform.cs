// Stand-in for Unity's Transform and RectTransform: a tree of plain positions, scales and turns about z.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 scale = new Vector3(1f, 1f, 1f);
        private float angle;

        /// <summary>
        /// Read-only in this stub, unlike Unity's parent, which can also be set, so reparenting
        /// here has to go through SetParent.
        /// </summary>
        public Transform parent
        {
            get { return parentRef; }
        }

        public Transform root
        {
            get { return parentRef == null ? this : parentRef.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentRef == null) return scale;
                Vector3 p = parentRef.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentRef == null) return localPos;
                Vector3 p = parentRef.position;
                Vector3 s = parentRef.lossyScale;
                Vector2 r = Turn(parentRef.worldAngle, s.x * localPos.x, s.y * localPos.y);
                return new Vector3(p.x + r.x, p.y + r.y, p.z + s.z * localPos.z);
            }
            set
            {
                if (parentRef == null) { localPos = value; return; }
                Vector3 p = parentRef.position;
                Vector3 s = parentRef.lossyScale;
                Vector2 r = Turn(-parentRef.worldAngle, value.x - p.x, value.y - p.y);
                localPos = new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        internal float worldAngle
        {
            get { return parentRef == null ? angle : parentRef.worldAngle + angle; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, worldAngle); }
            set { angle = value.eulerAngles.z - (parentRef == null ? 0f : parentRef.worldAngle); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(0f, 0f, angle); }
            set { angle = value.eulerAngles.z; }
        }

        // (x, y) turned by degrees about z.
        internal static Vector2 Turn(float degrees, float x, float y)
        {
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector2((float)(x * c - y * s), (float)(x * s + y * c));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            float turn = worldAngle;
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = newParent;
            if (newParent != null) newParent.children.Add(this);
            Engine.Reparented(this);
            if (worldPositionStays)
            {
                angle = turn - (newParent == null ? 0f : newParent.worldAngle);
                position = world;
                if (newParent != null)
                {
                    Vector3 s = newParent.lossyScale;
                    scale = new Vector3(Div(worldScale.x, s.x), Div(worldScale.y, s.y), Div(worldScale.z, s.z));
                }
                else scale = worldScale;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Direct children only, inactive ones included; a name with '/' is a path.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 size = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Rect rect
        {
            get { return new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y); }
        }

        // A copy, as in Unity: changing the returned value changes nothing.
        public Vector2 anchoredPosition
        {
            // Read straight from localPosition's x and y in this stub, whereas Unity measures
            // anchoredPosition from the anchors, not from the parent's origin.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
