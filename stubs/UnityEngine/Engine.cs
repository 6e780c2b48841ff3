// Stand-in for the rest of the Unity engine API the game calls: time, input, PlayerPrefs (kept in a
// JSON file), Application, coroutine yields, Debug, the camera and screen, sound (one console line
// per play), renderers, immediate-mode GUI, the Android plugin bridge and the editor attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>
    /// What the host feeds: the mouse button (down, held, up), its position and the Escape key.
    /// </summary>
    public static class Input
    {
        static bool down, held, up;
        internal static bool escape;
        static Vector3 position = Host.DefaultTap;

        public static Vector3 mousePosition
        {
            get { return position; }
        }

        /// <summary>
        /// Only button 0 ever reports a press here, whereas Unity also reports the right and middle
        /// buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        /// <summary>
        /// Escape is the only key this stub reports; Unity answers for every KeyCode.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && escape;
        }

        internal static void Press(Vector2 at)
        {
            position = at;
            down = held = true;
            up = false;
        }

        internal static void Keep()
        {
            down = false;
        }

        internal static void Release()
        {
            down = held = false;
            up = true;
        }

        internal static void Clear()
        {
            down = held = up = escape = false;
        }
    }

    /// <summary>
    /// Kept in a JSON file whose path is the GAME_PREFS_FILE setting (default game-prefs.json);
    /// changes are written at the end of each frame and on pause and quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static bool dirty;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("GAME_PREFS_FILE") ?? "game-prefs.json"; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Load();
                return values;
            }
        }

        static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
            {
                string kind = p.Value[0].GetString();
                JsonElement v = p.Value[1];
                values[p.Name] = kind == "int" ? v.GetInt32() : kind == "float" ? v.GetSingle() : (object)v.GetString();
            }
        }

        internal static void Reload()
        {
            values = null;
            dirty = false;
        }

        internal static void Flush()
        {
            if (dirty) Save();
        }

        public static void Save()
        {
            Dictionary<string, object[]> typed = new Dictionary<string, object[]>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                typed[pair.Key] = new object[] { pair.Value is int ? "int" : pair.Value is float ? "float" : "string", pair.Value };
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(typed));
            dirty = false;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            dirty = true;
        }

        static object Get(string key)
        {
            return Values.TryGetValue(key, out object v) ? v : null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key) is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key) is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) is string s ? s : defaultValue;
        }
    }

    public static class Application
    {
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Host.LoadAsync(name);
        }

        /// <summary>
        /// Nothing is opened here; Unity hands the URL to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] open " + url);
        }

        /// <summary>
        /// Prints one line and asks the host to stop after this frame.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            Host.QuitRequested = true;
        }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        readonly Func<bool> done;
        internal readonly Action stop;

        internal Coroutine(Func<bool> done, Action stop)
        {
            this.done = done;
            this.stop = stop;
        }

        internal bool IsDone()
        {
            return done();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class UnityException : Exception
    {
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields in this stub; in Unity they are read-only properties
        /// giving the current screen size in pixels.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    /// <summary>
    /// Screen pixels map to world units at 100 per unit around the screen's centre.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// This stub ignores the camera's position, size and projection, while Unity converts
        /// through them. Example: the pixel (360, 640, 0) maps to (0, 0, 0), and (460, 640, 0) maps
        /// to (1, 0, 0).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return new Vector3((p.x - Screen.width / 2f) / 100f, (p.y - Screen.height / 2f) / 100f, p.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored, unlike Unity, which uses it to project the rectangle for
        /// canvases rendered by a camera.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return rect.ScreenRect().Contains(screenPoint);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip sound)
        {
            Print(sound, "plays");
        }

        public void Play()
        {
            Print(clip, "plays music");
        }

        /// <summary>
        /// This body is empty in the stub; Unity halts the playing clip.
        /// </summary>
        public void Stop()
        {
        }

        void Print(AudioClip sound, string what)
        {
            Console.WriteLine("[audio] " + name + " " + what + " " + (sound == null ? "nothing" : sound.name) + (AudioListener.pause ? " (muted)" : ""));
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animator : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    /// <summary>
    /// Immediate-mode buttons: drawn each frame by OnGUI; the host clicks one by its label.
    /// </summary>
    public static class GUI
    {
        /// <summary>
        /// The position rectangle is ignored; Unity draws the button there and reports a click only
        /// inside it.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Host.guiButtons.Add(text);
            return Host.guiClick == text;
        }
    }

    /// <summary>
    /// The Android plugin bridge: a static call prints one line with its arguments.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
