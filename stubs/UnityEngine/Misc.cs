// Stand-in for the Unity engine: time, random numbers, input, logging, audio, animation, JSON and the
// application. Nothing is played or drawn; each keeps the values the scripts set so the host can show them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static double now;
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)now;
        internal static double timeAsDouble => now;
        /// <summary>
        /// Unity's fixedTime is the time at which the latest fixed step began; this stub gives the
        /// same value as time.
        /// </summary>
        public static float fixedTime => (float)now;
        public static float timeSinceLevelLoad { get; internal set; }
        internal static void Advance(float dt)
        {
            // Time here is Engine.frame times this call's step rather than a running sum. It
            // therefore agrees with Unity's accumulated Time.time only while the step stays the
            // same, whereas timeSinceLevelLoad below does accumulate.
            now = (Engine.frame) * (double)dt;
            timeSinceLevelLoad += dt;
        }
        internal static void Reset()
        {
            now = 0;
            timeSinceLevelLoad = 0;
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            if (maxExclusive < minInclusive) return rng.Next(maxExclusive + 1, minInclusive + 1);
            return rng.Next(minInclusive, maxExclusive);
        }
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = Math.Sqrt(rng.NextDouble()), a = rng.NextDouble() * 2 * Math.PI;
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }
    }

    /// <summary>
    /// This stub has only three keys, numbered 0 to 2, while Unity's KeyCode has many more and
    /// gives them other values (Space is 32 there).
    /// </summary>
    public enum KeyCode { Space, LeftShift, P }

    /// <summary>The keyboard and mouse, whose state the host sets between frames (Engine.SetKey and friends).</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();
        static float scroll;
        public static Vector3 mousePosition { get; internal set; }

        static string Name(KeyCode k) => k == KeyCode.LeftShift ? "left shift" : k.ToString().ToLowerInvariant();
        static string Button(string name) => name == "Fire1" ? "mouse 0" : name == "Chat" ? "return" : name;

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyDown(string name) => held.Contains(name) && !previous.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        static bool GetKeyUp(string name) => !held.Contains(name) && previous.Contains(name);
        public static bool GetMouseButton(int button) => GetKey("mouse " + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp("mouse " + button);
        public static bool GetButton(string name) => GetKey(Button(name));
        public static bool GetButtonDown(string name) => GetKeyDown(Button(name));
        public static bool GetButtonUp(string name) => GetKeyUp(Button(name));

        /// <summary>
        /// The stub gives the raw -1, 0 or 1 straight from W, A, S and D. Unity's Horizontal and
        /// Vertical axes also read the arrow keys and joysticks, and for keys they ramp toward the
        /// target with sensitivity and gravity, so partial values occur between frames.
        /// </summary>
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Horizontal": return (GetKey("d") ? 1 : 0) - (GetKey("a") ? 1 : 0);
                case "Vertical": return (GetKey("w") ? 1 : 0) - (GetKey("s") ? 1 : 0);
                case "Mouse ScrollWheel": return scroll;
                default: throw new ArgumentException("Input Axis " + name + " is not setup.");
            }
        }

        internal static void Set(string key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }
        internal static void Scroll(float amount) => scroll += amount;
        internal static void EndFrame()
        {
            previous.Clear();
            previous.UnionWith(held);
            scroll = 0;
        }
        internal static void Reset()
        {
            held.Clear();
            previous.Clear();
            scroll = 0;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720, unlike Unity, which reports the real window or display
        /// size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class SystemInfo
    {
        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType =>
            Engine.Nographics ? UnityEngine.Rendering.GraphicsDeviceType.Null : UnityEngine.Rendering.GraphicsDeviceType.OpenGLCore;
    }

    /// <summary>Nothing is drawn, so a screenshot is a blank (black) PNG of the screen's size times the factor.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int w = Screen.width * superSize, h = Screen.height * superSize;
            var idat = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(idat, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[w + 1];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using var file = File.Create(filename);
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)w);
            BigEndian(header, 4, (uint)h);
            header[8] = 8; // 8-bit greyscale
            Chunk(file, "IHDR", header);
            Chunk(file, "IDAT", idat.ToArray());
            Chunk(file, "IEND", new byte[0]);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            BigEndian(len, 0, (uint)data.Length);
            s.Write(len);
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { m_Name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        /// <summary>The clip last played; nothing is heard.</summary>
        public AudioClip lastPlayed;
        /// <summary>
        /// The volume scale is ignored, and nothing is played.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastPlayed = clip;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Keeps its parameters and the state last played. The clip events the scripts need are
    /// set by the host: while a bool parameter is true one message goes to the object every few seconds,
    /// while it is false another, if one is set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string currentState = "";
        public string eventParameter, eventMessage, eventMessageOff;
        public float eventInterval;
        [NonSerialized] float eventTimer;
        [NonSerialized] bool eventOn;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// A parameter that was never set reads as false, 0 or 0 without a message here, while
        /// Unity logs a warning that the parameter does not exist. SetBool and the other setters
        /// here also create any name they are given.
        /// </summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void Play(string stateName) => currentState = stateName;

        internal static void Step(List<Component> components, float dt)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is Animator a) || a.eventParameter == null || c.m_Destroyed || !a.enabled || !c.gameObject.activeInHierarchy) continue;
                bool on = a.GetBool(a.eventParameter);
                string message = on ? a.eventMessage : a.eventMessageOff;
                if (on != a.eventOn)
                {
                    a.eventOn = on;
                    a.eventTimer = 0;
                }
                if (message == null) continue;
                a.eventTimer += dt;
                if (a.eventTimer + 1e-6f >= a.eventInterval)
                {
                    a.eventTimer = 0;
                    Engine.Deliver(a.gameObject, message, null, true);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>Public fields of [Serializable] classes, parsed and written by System.Text.Json; objects are made
    /// without running their constructors, as Unity does.</summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsDefined(typeof(NonSerializedAttribute), false)) yield return f;
        }

        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream)) Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(int) || t.IsEnum) w.WriteNumberValue(Convert.ToInt32(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (typeof(IList).IsAssignableFrom(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (object item in (IList)v) Write(w, item, e);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                if (v != null)
                    foreach (FieldInfo f in Fields(t))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(v), f.FieldType);
                    }
                w.WriteEndObject();
            }
        }

        public static T FromJson<T>(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T));
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(int)) return e.GetInt32();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt32());
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Read(item, t.GetElementType()), i++);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in Fields(t))
                if (e.TryGetProperty(f.Name, out JsonElement value)) f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }
    }
}
