// Stand-in for the Unity engine (UnityEngine): not Unity itself, only the members that the game's
// scripts, the other stand-ins, the host and the tests call, and a small player loop that sends the
// scripts their messages as Unity does. Nothing is rendered; the screen is a blank portrait phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.LiveComponents().Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here: any other Object makes this cast throw,
            // whereas Unity's Instantiate also clones a lone component or an asset.
            return Engine.Clone((GameObject)original);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool keepOnLoad;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            if (activeInHierarchy)
                Engine.Enable(component);
            return component;
        }

        // Registers a new component of that type on this object, without waking it.
        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Engine.Activate(this, !was);
        }

        public static GameObject Find(string name)
        {
            // This matches the exact name only; unlike Unity, a name containing '/' is not
            // followed as a path down the hierarchy.
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);
        }

        /// <summary>
        /// This takes any number of arguments and calls each component's method that has that many
        /// parameters. Unity passes at most one value and, by default, logs an error when no
        /// component receives the message; that never happens here.
        /// </summary>
        public void SendMessage(string methodName, params object[] args)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, args);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            // When the owner is inactive or destroyed, Step returns false before running anything,
            // so the coroutine is dropped silently; Unity refuses to start it and logs an error
            // instead.
            if (Engine.Step(c))
                Engine.coroutines.Add(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // The world position is the parents' offsets added up; unlike Unity, a parent's
            // rotation and scale are not applied.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                bool was = gameObject.activeInHierarchy;
                if (_parent != null)
                    _parent.children.Remove(this);
                _parent = value;
                if (_parent != null)
                    _parent.children.Add(this);
                position = world;
                if (was != gameObject.activeInHierarchy)
                    Engine.Activate(gameObject, !was);
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Transform Find(string name)
        {
            // Only direct children are searched, whereas Unity's Transform.Find also follows a
            // path such as "Buy/LabelPrice".
            return children.FirstOrDefault(t => !t.gameObject.destroyed && t.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            // This only sets the flag: nothing simulates and isPlaying never turns false again,
            // unlike Unity's ParticleSystem, where isPlaying is read-only.
            isPlaying = true;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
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

        public static implicit operator Color32(Color c)
        {
            // Unity clamps each channel to 0..1 before scaling. Here a channel outside that range
            // is cast to a byte unclamped, and C# leaves the result of that cast unspecified.
            return new Color32((byte)Math.Round(c.r * 255), (byte)Math.Round(c.g * 255), (byte)Math.Round(c.b * 255), (byte)Math.Round(c.a * 255));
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

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer and its new index is returned; Unity's
            // NameToLayer returns -1 for a name with no layer.
            if (!layers.Contains(layerName))
                layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        internal static float time;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920 portrait, whatever the machine; Unity reports the
        /// real display size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // Copies the rectangle of the screen into the texture; the screen is blank, so its pixels are black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                Array.Clear(pixels, ((destY + y) * width + destX) * 3, Math.Min((int)source.width, width - destX) * 3);
        }

        // Nothing to upload: there is no graphics card here.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(pixels, y * width * 3, width * 3);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 4];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(chunk, 0);
            data.CopyTo(chunk, 4);
            byte[] number = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(chunk);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in chunk)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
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

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Reads the Resources folder beside the program: the file whose name, less its last
        // extension, is the path's last part.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir))
                return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            // Every file found comes back as a TextAsset holding its text, whatever its kind;
            // Unity gives the asset's own type, such as a texture.
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        // Kept in memory and, where PLAYERPREFS_FILE names a file, read from it and saved to it as JSON.
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null)
                    return prefs;
                prefs = new Dictionary<string, object>();
                string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                {
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    {
                        if (p.Value.ValueKind == JsonValueKind.String)
                            prefs[p.Name] = p.Value.GetString();
                        else if (p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains('.'))
                            prefs[p.Name] = i;
                        else
                            prefs[p.Name] = p.Value.GetSingle();
                    }
                }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        /// <summary>
        /// Preferences are written only here, and only when PLAYERPREFS_FILE is set; Unity also
        /// writes them to disk by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(file))
                return;
            var json = Prefs.ToDictionary(p => p.Key, p => p.Value is float f ? (object)(double)(decimal)f : p.Value);
            string text = JsonSerializer.Serialize(json, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            File.WriteAllText(file, text);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        // Takes effect at the end of the frame, as in Unity.
        public static void LoadLevel(int index)
        {
            Engine.levelToLoad = index;
        }
    }

    public class LocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get; private set; }
        public string userName { get; private set; }

        // There is no sign-in service here: only a test's own call signs a user in.
        internal void SignIn(string id, string userName)
        {
            authenticated = id != null;
            this.id = id;
            this.userName = userName;
        }
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] The leaderboard would show now.");
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This returns the computer's name, not a device model as Unity does.
        /// </summary>
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public class GUIContent
    {
    }

    public class GUIStyle
    {
    }

    public class Font : Object
    {
    }

    /// <summary>
    /// The engine's own part: the objects of the world, the messages Unity sends the scripts, and
    /// the player loop that the host and the tests drive.
    /// </summary>
    public static class Engine
    {
        const float FrameTime = 1 / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        internal static int? levelToLoad;
        static int frameCount;
        static Action buildScene;

        internal static IEnumerable<Component> LiveComponents()
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).Where(c => !c.destroyed).ToList();
        }

        /// <summary>Builds the scene with the host's builder and runs the first frame.</summary>
        public static void Start(Action sceneBuilder)
        {
            buildScene = sceneBuilder;
            Application.loadedLevel = 0;
            buildScene();
            Frame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            for (float spent = 0; spent < seconds - FrameTime / 2; spent += FrameTime)
                Frame();
        }

        public static void SendPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        /// <summary>Destroys every object, for a fresh world.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                Remove(go);
            coroutines.Clear();
            endOfFrame.Clear();
            toDestroy.Clear();
            levelToLoad = null;
            Time.time = 0;
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in LiveComponents())
                if (IsAlive(c))
                    Call(c, message, args);
        }

        static bool IsAlive(Component c)
        {
            return !c.destroyed && !toDestroy.Contains(c) && !toDestroy.Contains(c.gameObject) && c.gameObject.activeInHierarchy;
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            List<Behaviour> starting;
            while ((starting = LiveComponents().OfType<Behaviour>().Where(b => !b.started && b.awoken && b.enabled && IsAlive(b)).ToList()).Count > 0)
            {
                foreach (Behaviour b in starting)
                {
                    if (b.started || !IsAlive(b))
                        continue;
                    b.started = true;
                    Call(b, "OnApplicationFocus", true);
                    Call(b, "OnApplicationPause", false);
                    Call(b, "Start");
                }
            }
            // Update is the only per-frame message; FixedUpdate and LateUpdate, which Unity also
            // sends, never reach the scripts here.
            foreach (Behaviour b in LiveComponents().OfType<Behaviour>().Where(b => b.started && b.enabled).ToList())
                if (IsAlive(b))
                    Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.frame < frameCount && Time.time >= c.resumeAt && coroutines.Remove(c) && Step(c))
                    coroutines.Add(c);
            foreach (Coroutine c in endOfFrame.ToList())
                if (endOfFrame.Remove(c) && Step(c))
                    coroutines.Add(c);
            foreach (Object o in toDestroy.ToList())
                Remove(o);
            toDestroy.Clear();
            if (levelToLoad.HasValue)
            {
                Application.loadedLevel = levelToLoad.Value;
                levelToLoad = null;
                foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                    Remove(go);
                // The same builder runs whatever index was asked for, so every level loads this
                // one scene; roots marked by DontDestroyOnLoad stay alongside it.
                buildScene();
            }
        }

        // Runs a coroutine to its next yield; answers whether it waits in the frame's list.
        internal static bool Step(Coroutine c)
        {
            if (!IsAlive(c.owner) || !c.routine.MoveNext())
                return false;
            c.frame = frameCount;
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
            // Only WaitForSeconds and WaitForEndOfFrame are understood. Any other yielded value,
            // including a Coroutine or an IEnumerator, resumes the next frame, where Unity would
            // wait for that nested coroutine to finish.
            if (c.routine.Current is WaitForEndOfFrame)
            {
                endOfFrame.Add(c);
                return false;
            }
            return true;
        }

        internal static object Call(Component c, string method, params object[] args)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null)
                    continue;
                try
                {
                    return m.Invoke(c, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                    return null;
                }
            }
            return null;
        }

        internal static void Enable(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed)
                Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToList())
            {
                if (on)
                    Enable(c);
                else if (c is Behaviour b && b.enabled && c.awoken)
                {
                    Call(c, "OnDisable");
                    coroutines.RemoveAll(x => x.owner == c);
                    endOfFrame.RemoveAll(x => x.owner == c);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject, on);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed)
                return;
            // Removal sends no message: OnDisable and OnDestroy, which Unity sends to a destroyed
            // object's scripts, are never called here.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    Remove(child.gameObject);
                foreach (Component c in go.components)
                    c.destroyed = true;
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
            endOfFrame.RemoveAll(c => c.owner.destroyed);
        }

        // Clones a GameObject with its children and components, their fields copied; references
        // inside the clone point to the clone's own parts, as in Unity.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // This copies every instance field, private and non-serialized ones included,
                    // whereas Unity copies only the fields it serializes.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        Object mapped;
                        // Only a field that itself holds a cloned Object is redirected. An array
                        // or list is shared with the original with its elements unchanged, whereas
                        // Unity gives the clone its own copy with references into the clone.
                        f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out mapped) ? mapped : value);
                    }
                }
            }
            if (copy.activeSelf)
                Activate(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.activeSelf = original.activeSelf;
            copy.layer = original.layer;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localPosition = original.transform.localPosition;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
                map[c] = copy.Attach(c.GetType());
            foreach (Transform child in original.transform.children)
            {
                Transform childCopy = CloneTree(child.gameObject, map).transform;
                childCopy._parent = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }
    }
}
