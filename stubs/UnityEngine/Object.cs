// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): plain C# objects with the behaviour the app's scripts rely on, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T) return (T)(Object)c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        private string tagValue = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // A new GameObject gets a RectTransform in this stub, where Unity gives it a plain
            // Transform, so a cast of transform to RectTransform succeeds here for any object.
            var t = new RectTransform();
            t.gameObjectRef = this;
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted as a tag here, while Unity throws when the tag is not defined
            // in its tag list.
            set { tagValue = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = transform; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            // Only turning active has an effect here: Unity also calls OnDisable on the object's
            // scripts when it turns inactive, and this stub does not.
            if (!was && activeInHierarchy) Engine.OnBecameActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return transform.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true);
        }

        // Active objects only; a name with '/' is a path of names.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            int first = rooted ? 1 : 0;
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[first]) continue;
                if (rooted && go.transform.parentRef != null) continue;
                Transform t = go.transform;
                for (int i = first + 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    foreach (Transform child in t.children)
                        if (child.name == parts[i] && child.gameObject.activeInHierarchy) { next = child; break; }
                    t = next;
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy && go.tag == tag) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return gameObjectRef.transform; }
        }

        public override string name
        {
            get { return gameObjectRef.name; }
            set { gameObjectRef.name = value; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.Count > 0 ? found[0] : default(T);
        }

        // The object itself first, then its active descendants depth first.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found, bool includeInactive = false)
        {
            if (!includeInactive && !t.gameObjectRef.activeInHierarchy) return;
            foreach (Component c in t.gameObjectRef.components)
                if (c is T) found.Add((T)(object)c);
            foreach (Transform child in t.children.ToArray())
                Collect(child, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentRef)
            {
                if (!t.gameObjectRef.activeInHierarchy) continue;
                T c = t.gameObjectRef.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            gameObjectRef.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObjectRef.SendMessage(methodName, value);
        }

        internal Component CloneShallow()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Engine.StartCoroutine(co);
            return co;
        }
    }

    // Finds and calls a method by name on every MonoBehaviour of an object, as Unity's SendMessage does.
    internal static class Messages
    {
        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) return m;
            }
            return null;
        }

        internal static void Send(GameObject target, string methodName, object value, bool hasValue)
        {
            bool received = false;
            if (target == null || !target.activeInHierarchy)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver (inactive object)");
                return;
            }
            foreach (Component c in target.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { hasValue ? value : null };
                Engine.Call(c, m, args);
            }
            // A missing receiver is only logged with Debug.Log here, while Unity's default
            // SendMessage options report it as an error.
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }
}
