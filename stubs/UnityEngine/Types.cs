// Stand-in for Unity's value types, assets and static services (Vector2/3, Color, Application, Time, Input,
// Resources, Debug ...): only what the app's scripts and the player use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public void Set(float newX, float newY)
        {
            x = newX;
            y = newY;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public override string ToString()
        {
            // Each float is printed in full here, while Unity's Vector2, Vector3 and Color round
            // their numbers to a fixed count of decimals in ToString.
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            if (d <= maxDistanceDelta || d == 0f) return target;
            float k = maxDistanceDelta / d;
            return new Vector3(current.x + (target.x - current.x) * k, current.y + (target.y - current.y) * k, current.z + (target.z - current.z) * k);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    // Only turns about z are composed by the stand-in.
    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion Euler(float x, float y, float z)
        {
            double half = z * Math.PI / 360.0;
            return new Quaternion { z = (float)Math.Sin(half), w = (float)Math.Cos(half) };
        }

        public Vector3 eulerAngles
        {
            get
            {
                double degrees = 2.0 * Math.Atan2(z, w) * 180.0 / Math.PI;
                degrees = ((degrees % 360.0) + 360.0) % 360.0;
                // The angle is rounded to four decimals here, which Unity does not do.
                return new Vector3(0f, 0f, (float)Math.Round(degrees, 4));
            }
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }

        public override string ToString()
        {
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public enum CursorMode { Auto, ForceSoftware }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    // Screen points are world points: the player taps and drags in world units.
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public sealed class AndroidJavaClass
    {
        public AndroidJavaClass(string className)
        {
            throw new NotSupportedException("AndroidJavaClass needs an Android device");
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            throw new NotSupportedException("AndroidJNI needs an Android device");
        }
    }

    public static class Application
    {
        public static string loadedLevelName
        {
            get { return Engine.LoadedScene; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, whatever machine runs the stub, while Unity reports the real
            // platform.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        // Takes effect at the end of the frame; the last request of a frame wins.
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            if (Engine.QuitAction != null) Engine.QuitAction();
            // Unity's Quit returns and lets the caller's code go on, but this throws, so no line
            // after a Quit call runs.
            throw new Engine.QuitException();
        }

        public static void OpenURL(string url)
        {
            Engine.OpenURLAction(url);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        internal static double timeDouble
        {
            get { return Engine.frameCount * (double)Engine.FrameStep; }
        }

        public static float time
        {
            // Unscaled here, because the value counts frames times FrameStep whatever timeScale
            // is, while Unity's Time.time slows and speeds with timeScale; timeSinceLevelLoad
            // below is unscaled in the same way.
            get { return (float)timeDouble; }
        }

        public static float deltaTime
        {
            get { return Engine.FrameStep * timeScale; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(timeDouble - Engine.levelLoadTime); }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 768 here, not the real screen width that Unity reports.
            get { return 768; }
        }
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.LogAction(message == null ? "Null" : message.ToString());
        }

        public static void Break()
        {
        }
    }

    // Input for one frame at a time: the host sets it, the frame's end clears it. A key set on
    // consecutive frames is held: GetKeyDown only on the first.
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        private static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !keysBefore.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Every mouse button query answers false in this stub, unlike Unity, which reports the
            // real mouse.
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static int touchCount
        {
            get { return touchList.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])touchList.Clone(); }
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        public static void SetTouches(params Touch[] list)
        {
            touchList = list;
        }

        internal static void EndFrame()
        {
            keysBefore.Clear();
            keysBefore.UnionWith(keys);
            keys.Clear();
            touchList = new Touch[0];
        }
    }

    // Missing art is a blank placeholder named after the last part of the path; a GameObject asked for by
    // path is the template that the scene building registered there.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.Resource(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject)) return Engine.Resource(path);
            var asset = (Object)Activator.CreateInstance(systemTypeInstance);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }
    }
}
