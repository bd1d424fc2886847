// Stand-in for Unity's UI (UnityEngine.UI: Text, Image, Button ...) and UnityEngine.Events: plain values,
// no drawing. A button's onClick keeps the editor's wiring (target and method) apart from runtime listeners.
// Also UnityEngine.SceneManagement, Scripting, Analytics and SocialPlatforms, which the scripts only import:
// one empty type each, so that the namespace exists.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        private readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        private readonly List<object> persistentArgs = new List<object>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Runtime listeners only; the editor's wiring stays.
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>The editor's wiring: a public method of a component, with an optional argument.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistent.Add(new KeyValuePair<Object, string>(target, methodName));
            persistentArgs.Add(argument);
        }

        public void Invoke()
        {
            for (int i = 0; i < persistent.Count; i++)
            {
                Object target = persistent[i].Key;
                if (target == null) continue;
                object arg = persistentArgs[i];
                MethodInfo m = null;
                foreach (MethodInfo candidate in target.GetType().GetMethods())
                    if (candidate.Name == persistent[i].Value && candidate.GetParameters().Length == (arg == null ? 0 : 1)) m = candidate;
                if (m == null) { Debug.Log("onClick: no method " + persistent[i].Value + " on " + target); continue; }
                Engine.Call(target, m, arg == null ? new object[0] : new[] { arg });
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                try { call(); }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        internal UnityEvent CopyWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            for (int i = 0; i < persistent.Count; i++)
                copy.AddPersistentListener((Object)Cloner.Map(persistent[i].Key, map), persistent[i].Value, persistentArgs[i]);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// CrossFadeAlpha has an empty body in this stub, so the alpha stays where it is. Unity's
        /// Graphic.CrossFadeAlpha tweens the rendered alpha toward the target over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    // Unity clamps the value to [0, 1].
    public class Scrollbar : Selectable
    {
        private float current;

        public float value
        {
            get { return current; }
            // Setting the value here only clamps it and raises nothing. Unity's Scrollbar also
            // invokes its onValueChanged event when the value changes.
            set { current = Math.Max(0f, Math.Min(1f, value)); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute
    {
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}
