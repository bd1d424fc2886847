// Stand-in for Unity's legacy Animation component: a clip is a length and events (method names sent to the
// same object at given times as game time passes). The scene building gives each clip that the code plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public float length;
        public bool playAutomatically = true;
        public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

        internal bool begun;
        private bool playing;
        private double startTime;
        private int nextEvent;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void AddEvent(float time, string methodName)
        {
            events.Add(new KeyValuePair<float, string>(time, methodName));
            events.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public bool Play()
        {
            playing = true;
            begun = true;
            startTime = Time.timeDouble;
            nextEvent = 0;
            Engine.Playing(this);
            return true;
        }

        public void Stop()
        {
            playing = false;
        }

        // Play Automatically: the clip starts when the object becomes active.
        internal void Begin()
        {
            begun = true;
            if (playAutomatically && enabled) Play();
        }

        internal void Reset()
        {
            begun = false;
            playing = false;
        }

        // Fires the events that are due; returns false once the clip has ended.
        internal bool Advance()
        {
            if (!playing || destroyed || !gameObject.activeInHierarchy) return false;
            double elapsed = Time.timeDouble - startTime;
            while (nextEvent < events.Count && events[nextEvent].Key <= elapsed + 1e-6)
                gameObject.SendMessage(events[nextEvent++].Value);
            if (elapsed + 1e-6 >= length && nextEvent >= events.Count) playing = false;
            return playing;
        }
    }

    public static partial class Engine
    {
        private static readonly List<Animation> playingAnimations = new List<Animation>();

        internal static void Playing(Animation a)
        {
            if (!playingAnimations.Contains(a)) playingAnimations.Add(a);
        }

        static partial void StepAnimations()
        {
            foreach (Animation a in playingAnimations.ToArray())
                if (!a.Advance()) playingAnimations.Remove(a);
        }

        static partial void ResetAnimations()
        {
            playingAnimations.Clear();
        }
    }
}
