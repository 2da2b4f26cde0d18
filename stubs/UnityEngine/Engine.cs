// A stand-in for the Unity engine: animation state, input, camera, sound, assets and the app.
// Written from what the game's scripts, the example and the tests call; not Unity's own code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds the state playing and the parameters; it fires no events: the host plays the clips.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public string state { get; private set; }
        public float stateTime;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateTime = normalizedTime;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public float GetFloat(string name) => Get<float>(name);
        public int GetInteger(string name) => Get<int>(name);

        T Get<T>(string name) => parameters.TryGetValue(name, out var value) ? (T)value : default;
    }

    public enum KeyCode
    {
        Space,
        Z,
        UpArrow,
        LeftArrow,
        RightArrow,
        Escape
    }

    /// <summary>
    /// The keys that the host holds down; a key is down or up on the frame that it changes.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static void Hold(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.all.Find(go => go.tag == "MainCamera" && go.inScene)?.GetComponent<Camera>();
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    /// <summary>
    /// Reads a file:// URL at once; its texture takes its size from the PNG header.
    /// </summary>
    public class WWW
    {
        readonly byte[] bytes;

        public WWW(string url)
        {
            bytes = File.ReadAllBytes(new Uri(url).LocalPath);
        }

        public Texture2D texture => new Texture2D { width = BigEndian(16), height = BigEndian(20) };

        public void Dispose()
        {
        }

        int BigEndian(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound " + clip.name);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Loads Resources/&lt;path&gt;.txt beside the game as a TextAsset; null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string identifier = "com.DefaultCompany.Game";

        public static event Action quitting = delegate { };

        public static void OpenURL(string url)
        {
            Debug.Log("open " + url);
        }

        public static void Quit()
        {
            Debug.Log("quit");
            quitting();
        }
    }
}
