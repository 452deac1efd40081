// Stand-in for the Unity engine (UnityEngine.dll): Application, Debug, Screen, Input, Resources, JsonUtility,
// the math and colour types, the attributes, Sprite, Canvas and Animator, as the project's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string dataPathValue;

        /// <summary>
        /// The player's data folder: &lt;folder of the running exe&gt;/SchoolApp_Data unless the host sets it.
        /// </summary>
        public static string dataPath
        {
            get { return dataPathValue ?? (Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "/" + productName + "_Data").Replace('\\', '/'); }
            set { dataPathValue = value?.Replace('\\', '/'); }
        }

        public static string productName
        {
            // Fixed name here; Unity reads the product name from the player settings.
            get { return "SchoolApp"; }
        }

        public static string version { get; set; } = "1.0.0";

        /// <summary>
        /// Settable here by the host; Unity's isEditor is read-only and depends on where the code
        /// runs.
        /// </summary>
        public static bool isEditor { get; set; }

        public static RuntimePlatform platform
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    return RuntimePlatform.WindowsPlayer;
                return Directory.Exists("/System/Library") ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static NetworkReachability internetReachability
        {
            // Any available network counts as a local network here; Unity also reports
            // ReachableViaCarrierDataNetwork, which this enum lacks.
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// No browser or shell here: logs the address it would open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            // Only sets a flag on PlayerLoop and returns; Unity's Quit closes the player.
            PlayerLoop.quitRequested = true;
        }

        internal static void Reset()
        {
            logMessageReceived = null;
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        static bool inHandler;

        public static TextWriter writer = Console.Error;

        public static void Log(object message)
        {
            Write(message?.ToString(), new System.Diagnostics.StackTrace(1, true).ToString(), LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message?.ToString(), new System.Diagnostics.StackTrace(1, true).ToString(), LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }

        /// <summary>
        /// Writes the log and raises logMessageReceived, but not again while one of its handlers runs.
        /// </summary>
        static void Write(string condition, string stackTrace, LogType type)
        {
            writer.WriteLine("[" + type + "] " + condition);
            if (inHandler)
                return;
            inHandler = true;
            try
            {
                Application.Raise(condition, stackTrace, type);
            }
            finally
            {
                inHandler = false;
            }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 540;
        public static bool fullScreen { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftArrow, RightArrow, UpArrow, DownArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt
    }

    /// <summary>
    /// Reads what the host pressed for the current frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool anyKeyDown
        {
            get { return pressed.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // Same as GetKey here: true on every frame the key stays in the pressed set, whereas
            // Unity gives true only in the frame the key went down.
            return pressed.Contains(key);
        }

        /// <summary>
        /// Host: holds these keys down for the next frame.
        /// </summary>
        public static void Press(params KeyCode[] keys)
        {
            pressed.UnionWith(keys);
        }

        internal static void Release()
        {
            pressed.Clear();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Every object of the type, inactive ones too.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Only searches components of the objects in PlayerLoop.objects; Unity also returns
            // loaded assets of the type.
            return PlayerLoop.objects.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    /// <summary>
    /// Hands on to Newtonsoft.Json (public fields, as Unity's serializer writes them).
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            // Newtonsoft's defaults also write public properties and skip private [SerializeField]
            // fields, unlike Unity's JsonUtility, which writes serializable fields only.
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, prettyPrint ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 v && this == v;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2;
        }

        public override string ToString()
        {
            return $"({x}, {y})";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 Max(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        }

        public static Vector3 Min(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // Exact comparison here, as for Vector2; Unity's == treats vectors within a tiny
            // distance of each other as equal.
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        }

        public override string ToString()
        {
            return $"({x}, {y}, {z})";
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            // This struct has no components, so identity holds no values; Unity's identity is the
            // quaternion (0, 0, 0, 1).
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0, 0, 0); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static bool operator ==(Color x, Color y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Color c && this == c;
        }

        public override int GetHashCode()
        {
            return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1;
        }

        public override string ToString()
        {
            return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// Keeps its parameters, state and speed; nothing is animated here.
    /// </summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public float speed { get; set; } = 1;
        public string state { get; private set; }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            // The trigger stays true until something sets it otherwise; Unity resets a trigger
            // once a transition uses it.
            parameters[name] = true;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }
}

namespace UnityEngine.SceneManagement
{
}
