// Stand-in for the Unity engine, written for this project: time, input, saved prefs, resources,
// the camera, immediate GUI, rendering components, 2D physics components and the application.
// Only the members that the game's scripts, the player and the tests call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        // A fixed step, so runs repeat.
        public static float deltaTime { get { return Host.FrameStep * timeScale; } }

        internal static void Advance()
        {
            time += deltaTime;
            realtimeSinceStartup += Host.FrameStep;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = 0f;
            realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        private static bool button, buttonBefore;

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// This stub never reports touches; Unity reports the device's real touches.
        /// </summary>
        public static bool touchSupported { get { return false; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        /// <summary>Holds or lets go of a key (set by the player).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }

        /// <summary>Holds or lets go of mouse button 0 (set by the player).</summary>
        public static void SetMouseButton(bool down) { button = down; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

        public static bool GetMouseButton(int b) { return b == 0 && button; }

        public static bool GetMouseButtonDown(int b) { return b == 0 && button && !buttonBefore; }

        public static bool GetMouseButtonUp(int b) { return b == 0 && !button && buttonBefore; }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
            // GetAxis here jumps straight to -1, 0 or 1 from held keys, while Unity's default axes
            // are smoothed over time.
            throw new ArgumentException("Input Axis " + axisName + " is not setup");
        }

        private static float Axis(KeyCode arrow, KeyCode letter) { return held.Contains(arrow) || held.Contains(letter) ? 1f : 0f; }

        internal static void BeginFrame() { }

        internal static void EndFrame()
        {
            heldBefore = new HashSet<KeyCode>(held);
            buttonBefore = button;
        }

        internal static void Reset()
        {
            held.Clear();
            heldBefore.Clear();
            button = buttonBefore = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Saved values, kept in the file Host.PrefsFile names.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(Host.PrefsFile))
                {
                    foreach (string line in File.ReadAllLines(Host.PrefsFile))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                    }
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // The whole file is rewritten on every Set; Unity writes prefs only on Save or when
            // the application quits.
            File.WriteAllLines(Host.PrefsFile, values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(Host.PrefsFile);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Texture2D : Object
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void Apply() { }
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: .txt as TextAsset, .png as Sprite (the
    /// picture is not read), and GameObject prefabs registered by the player. As in a built game,
    /// the files are those there at the start; files written while the program runs are not seen.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        private static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        private static readonly string[] files = Directory.Exists(Root) ? Directory.GetFiles(Root, "*", SearchOption.AllDirectories) : new string[0];

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            Host.MakeAsset(prefab);
            prefab.name = path.Split('/').Last();
            prefabs[path] = prefab;
        }

        private static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".txt": return new TextAsset { name = name, text = File.ReadAllText(file) };
                case ".png": return new Sprite { name = name };
                default: return null;
            }
        }

        public static Object[] LoadAll(string path)
        {
            var found = new List<Object>();
            string dir = Path.Combine(Root, path);
            // Numbered names in number order: 2 before 10.
            found.AddRange(files.Where(f => f.StartsWith(dir + Path.DirectorySeparatorChar))
                .OrderBy(f => Path.GetDirectoryName(f), StringComparer.Ordinal).ThenBy(f => f.Length).ThenBy(f => f, StringComparer.Ordinal)
                .Select(LoadFile).Where(o => o != null));
            found.AddRange(prefabs.Where(p => p.Key.StartsWith(path + "/")).OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value));
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path).OfType<T>().ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab as T;
            string start = Path.Combine(Root, path) + ".";
            string file = files.Where(f => f.StartsWith(start) && Path.GetDirectoryName(f) == Path.GetDirectoryName(start)).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? null : LoadFile(file) as T;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 800 by 600 here; Unity gives the real window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    /// <summary>An orthographic camera over the fixed Screen size.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        private float UnitsToPixels { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * UnitsToPixels + Screen.width / 2f, (p.y - c.y) * UnitsToPixels + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / UnitsToPixels + c.x, (p.y - Screen.height / 2f) / UnitsToPixels + c.y, p.z + c.z);
        }
    }

    public enum TextAnchor { MiddleCenter }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    /// <summary>Keeps the boxes drawn in this frame's OnGUI for the screen dump.</summary>
    public static class GUI
    {
        public struct DrawnBox
        {
            public Rect rect;
            public string text;
        }

        internal static readonly List<DrawnBox> boxes = new List<DrawnBox>();

        public static IReadOnlyList<DrawnBox> Drawn { get { return boxes; } }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            boxes.Add(new DrawnBox { rect = position, text = text });
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A box of a set size around the object's position; only x and y count.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Rigidbody2D : Component { }

    public static class Application
    {
        /// <summary>The folder that holds Resources: the program's own.</summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// The URL is printed instead of opened, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }

        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class Canvas : Behaviour { }
}
