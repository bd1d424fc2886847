// Stand-in for the Unity engine's player loop: the object registry, the frame (Start, Update, coroutines,
// physics, animation events, deferred destroys, scene loads), Instantiate's deep copy, and the scenes that
// a host program registers. Not part of Unity's API: the host (the player, the tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameStep = 1f / 30f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
        private static string pendingScene;

        internal static long frameCount;
        internal static double levelLoadTime;

        /// <summary>What the app's code threw inside engine calls; Unity only logs these.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>When set, Application.Quit calls it (the player ends the process); else Quit unwinds the caller.</summary>
        public static Action QuitAction;

        /// <summary>Where Application.OpenURL prints the address.</summary>
        public static Action<string> OpenURLAction = url => Console.WriteLine("OpenURL " + url);

        /// <summary>Where Debug.Log writes.</summary>
        public static Action<string> LogAction = text => Console.Error.WriteLine(text);

        public static string LoadedScene { get; internal set; } = "";

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        /// <summary>A template asset (a prefab): outside the scene, found by Resources.Load under its path.</summary>
        public static GameObject MakeAsset(GameObject go, string resourcePath = null)
        {
            go.transform.SetParent(null, false);
            roots.Remove(go);
            MarkAsset(go.transform);
            if (resourcePath != null) resources[resourcePath] = go;
            return go;
        }

        private static void MarkAsset(Transform t)
        {
            t.gameObjectRef.isAsset = true;
            foreach (Transform c in t.children) MarkAsset(c);
        }

        internal static GameObject Resource(string path)
        {
            GameObject go;
            return resources.TryGetValue(path, out go) ? go : null;
        }

        /// <summary>Clears everything: objects, scenes, time, input. For a fresh start in tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            resources.Clear();
            pendingScene = null;
            frameCount = 0;
            levelLoadTime = 0;
            Time.timeScale = 1f;
            LoadedScene = "";
            QuitRequested = false;
            Errors.Clear();
            Input.EndFrame();
            ResetAnimations();
            touching.Clear();
        }

        /// <summary>Loads the first registered scene at once.</summary>
        public static void LoadFirstScene()
        {
            LoadNow(sceneOrder[0]);
        }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
        }

        internal static void RequestLoad(int index)
        {
            if (index >= 0 && index < sceneOrder.Count) pendingScene = sceneOrder[index];
            else Debug.Log("Scene with build index " + index + " couldn't be loaded");
        }

        private static void LoadNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in roots.ToArray())
                if (!go.keptOnLoad) DestroyNow(go);
            // Registered resources are forgotten on every scene load, so Resources.Load finds only
            // what the new scene's build registers again. In Unity, assets under Resources stay
            // loadable across scene loads.
            resources.Clear();
            LoadedScene = name;
            levelLoadTime = Time.timeDouble;
            build();
        }

        public static void Frame()
        {
            frameCount++;
            foreach (Component c in SceneComponents())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    CallByName(mb, "Start");
                }
                var anim = c as Animation;
                if (anim != null && !anim.begun && anim.gameObject.activeInHierarchy) anim.Begin();
            }
            StepPhysics();
            // Each frame calls only Start and Update by name; Unity's loop also calls FixedUpdate
            // and LateUpdate, which no MonoBehaviour receives here.
            foreach (Component c in SceneComponents())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallByName(mb, "Update");
            }
            StepCoroutines();
            StepAnimations();
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Wait(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / FrameStep - 1e-4));
        }

        static partial void StepPhysics();
        static partial void StepAnimations();
        static partial void ResetAnimations();

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            roots.Add(go);
        }

        internal static void Reparented(Transform t)
        {
            GameObject go = t.gameObjectRef;
            if (t.parentRef == null)
            {
                if (!go.isAsset && !go.destroyed && !roots.Contains(go)) roots.Add(go);
            }
            else roots.Remove(go);
        }

        /// <summary>Every scene object, depth first from the roots in creation order.</summary>
        public static List<GameObject> AllSceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in roots.ToArray()) AddTree(go.transform, list);
            return list;
        }

        private static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObjectRef);
            foreach (Transform c in t.children) AddTree(c, list);
        }

        internal static List<Component> SceneComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in AllSceneObjects()) list.AddRange(go.components);
            return list;
        }

        internal static void OnBecameActive(GameObject go)
        {
            foreach (Animation a in go.GetComponentsInChildren<Animation>()) a.Begin();
        }

        // ---- destroy ----

        internal static void DestroyLater(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        /// <summary>
        /// Destroying here only unlinks objects and marks them and their components as destroyed.
        /// No OnDisable or OnDestroy message is sent, whereas Unity sends both to destroyed
        /// behaviours.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                Transform t = go.transform;
                if (t.parentRef != null) t.parentRef.children.Remove(t);
                t.parentRef = null;
                roots.Remove(go);
                MarkDestroyed(t);
                return;
            }
            var c = obj as Component;
            if (c is Transform) return;
            c.destroyed = true;
            c.gameObjectRef.components.Remove(c);
        }

        private static void MarkDestroyed(Transform t)
        {
            foreach (Transform child in t.children.ToArray()) MarkDestroyed(child);
            t.gameObjectRef.destroyed = true;
            foreach (Component c in t.gameObjectRef.components) c.destroyed = true;
        }

        // ---- calls ----

        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static void CallByName(Component c, string name)
        {
            string key = c.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methodCache.TryGetValue(key, out m))
            {
                m = Messages.FindMethod(c.GetType(), name);
                if (m != null && m.GetParameters().Length != 0) m = null;
                methodCache[key] = m;
            }
            if (m != null) Call(c, m, new object[0]);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour) CallByName(c, "Awake");
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            if (e is QuitException) return;
            Errors.Add(e);
            Debug.Log("Exception: " + e);
        }

        // ---- coroutines ----

        internal static void StartCoroutine(Coroutine co)
        {
            Step(co);
            if (!co.done) coroutines.Add(co);
        }

        private static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                Report(e);
                co.done = true;
                return;
            }
            // Only WaitForSeconds delays a coroutine; any other yielded value resumes it on the
            // next frame, including a Coroutine. Unity instead waits for a yielded coroutine to
            // finish.
            var wait = co.routine.Current as WaitForSeconds;
            co.resumeAt = wait != null ? Time.timeDouble + wait.seconds : Time.timeDouble;
            co.lastStepFrame = frameCount;
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.lastStepFrame < frameCount && Time.timeDouble + 1e-6 >= co.resumeAt) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal class QuitException : Exception
        {
        }
    }

    // Instantiate: a deep copy of the object tree; references into the copied tree point at the copy.
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            // The copy is always made active, whereas Unity's Instantiate keeps the original's
            // active state, so cloning an inactive template gives an active object here.
            copy.activeSelfFlag = true;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component && !(pair.Value is Transform)) FixFields((Component)pair.Value, map);
            // Awake runs on every copied MonoBehaviour, including those under an inactive child,
            // whereas Unity defers Awake until that object becomes active.
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is MonoBehaviour) Engine.Awake((Component)pair.Value);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelfFlag;
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localRotation = st.localRotation;
            ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = c.CloneShallow();
                copy.gameObjectRef = go;
                copy.destroyed = false;
                if (copy is MonoBehaviour) ((MonoBehaviour)copy).started = false;
                if (copy is Animation) ((Animation)copy).Reset();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CopyTree(child.gameObjectRef, map);
                childCopy.transform.SetParent(t, false);
            }
            return go;
        }

        private static void FixFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v == null) continue;
                    object mapped = Map(v, map);
                    if (!ReferenceEquals(mapped, v)) f.SetValue(c, mapped);
                }
            }
        }

        internal static object Map(object v, Dictionary<Object, Object> map)
        {
            var o = v as Object;
            if (o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : v;
            }
            var e = v as Events.UnityEvent;
            if (e != null) return e.CopyWith(map);
            var a = v as Array;
            if (a != null)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    object item = copy.GetValue(i);
                    if (item is Object) copy.SetValue(Map(item, map), i);
                }
                return copy;
            }
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            return v;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal double resumeAt;
        internal long lastStepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
