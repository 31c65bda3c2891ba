// Stand-in for the Unity engine: Application, Debug, PlayerPrefs, SystemInfo, Screen, Input, settings, attributes and enums.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        [ThreadStatic] static bool t_InLog;

        /// <summary>
        /// Fixed false, so editor-only paths never run; Unity returns true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed, where Unity reports the device's current network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                // UNITY_PERSISTENT_DATA_PATH overrides the folder; otherwise it sits under the
                // user's local application data, or the temp folder, and is named by the entry
                // assembly, not by Unity's company and product names; it is created on every read.
                var dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                {
                    var entry = Assembly.GetEntryAssembly();
                    var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    dir = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "UnityStandIn", entry == null ? "Game" : entry.GetName().Name);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null || t_InLog) return;
            t_InLog = true;
            try { h(condition, stackTrace, type); }
            catch (Exception ex) { Console.Error.WriteLine(ex); }
            finally { t_InLog = false; }
        }

        internal static bool HasLogListeners { get { return logMessageReceived != null; } }
    }

    public class Debug
    {
        static readonly object s_Lock = new object();

        public static void Log(object message) { Write(Text(message), null, LogType.Log); }
        public static void LogWarning(object message) { Write(Text(message), null, LogType.Warning); }
        public static void LogError(object message) { Write(Text(message), null, LogType.Error); }

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string text, string stack, LogType type)
        {
            lock (s_Lock)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else if (type == LogType.Warning) Console.Out.WriteLine("Warning: " + text);
                else Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + text + (string.IsNullOrEmpty(stack) ? "" : Environment.NewLine + stack));
            }
            // Listeners run on whichever thread logged, where Unity raises logMessageReceived only
            // on the main thread; with no trace given, one is taken here, skipping Write and the
            // Debug method that called it.
            if (Application.HasLogListeners) Application.RaiseLog(text, stack ?? new StackTrace(2, false).ToString(), type);
        }
    }

    public sealed class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        PlayerPrefs() { }

        /// <summary>
        /// Prefs live in playerprefs.json in UNITY_PLAYERPREFS_DIR or else the persistent data
        /// folder, not in the platform store Unity uses; a missing, unreadable or malformed file
        /// reads as empty.
        /// </summary>
        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Application.persistentDataPath;
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "playerprefs.json");
            }
        }

        static JObject Read()
        {
            var p = FilePath;
            try { return File.Exists(p) ? JObject.Parse(File.ReadAllText(p)) : new JObject(); }
            catch (Exception) { return new JObject(); }
        }

        /// <summary>
        /// Each Set, and each DeleteKey that removes a key, rewrites the whole file at once, where
        /// Unity keeps changes in memory until Save or quit; the temp file leaves the old file
        /// whole if the write fails.
        /// </summary>
        static void Write(JObject o)
        {
            var p = FilePath;
            var tmp = p + ".tmp";
            File.WriteAllText(tmp, o.ToString());
            File.Copy(tmp, p, true);
            File.Delete(tmp);
        }

        public static bool HasKey(string key) { lock (s_Lock) return Read()[key] != null; }
        public static void DeleteKey(string key) { lock (s_Lock) { var o = Read(); if (o.Remove(key)) Write(o); } }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
            {
                var t = Read()[key];
                return t != null && (t.Type == JTokenType.Float || t.Type == JTokenType.Integer) ? t.Value<float>() : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            lock (s_Lock)
            {
                var t = Read()[key];
                return t != null && t.Type == JTokenType.String ? (string)t : "";
            }
        }

        public static void SetString(string key, string value) { lock (s_Lock) { var o = Read(); o[key] = value ?? ""; Write(o); } }
        public static void SetFloat(string key, float value) { lock (s_Lock) { var o = Read(); o[key] = value; Write(o); } }
    }

    public sealed class SystemInfo
    {
        SystemInfo() { }
        public static string deviceModel { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }
        public static string graphicsDeviceVendor { get { return "Unknown"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int maxTextureSize { get { return 16384; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 0; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>
        /// The memory the .NET GC reports as available, in MB, which can be a process or container
        /// limit rather than the installed RAM.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        /// <summary>
        /// The SHA-1 hex of the machine and user names, so it differs between users of one machine;
        /// Unity derives the id from the hardware.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    var h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    var sb = new StringBuilder();
                    foreach (var b in h) sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
        }
    }

    public sealed class Screen
    {
        Screen() { }
        /// <summary>
        /// Fixed at 1280 by 720 whatever the window; the camera projections use these too.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Input
    {
        // The device's mouse, as whoever drives the frame loop sets it (EngineLoop.SetMouse)
        internal static bool s_MouseButton;
        internal static Vector3 s_MousePosition;

        /// <summary>
        /// No keyboard or axis input exists in this stub: axes read 0 and keys are never down; only
        /// mouse button 0 reports, from the fields above.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseButton; }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
    }

    public sealed class QualitySettings : Object
    {
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        QualitySettings() { }
        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static void SetQualityLevel(int index) { }
    }

    public sealed class Caching
    {
        Caching() { }
        public static bool ready { get { return true; } }
    }

    public class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public abstract class PropertyAttribute : Attribute { protected PropertyAttribute() { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// The arguments are dropped, so header, tooltip, range and line counts can't be read back,
        /// unlike the fields Unity's attributes keep.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34,
        Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44,
        Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54,
        Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96, A = 97, B = 98, C = 99, D = 100,
        E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110,
        O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120,
        Y = 121, Z = 122, LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127, Keypad0 = 256, Keypad1 = 257, Keypad2 = 258,
        Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278,
        End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288,
        F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296, Numlock = 300, CapsLock = 301,
        ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310,
        LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319, Mouse0 = 323,
        Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
        JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343,
        JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349, Joystick1Button0 = 350, Joystick1Button1 = 351, Joystick1Button2 = 352, Joystick1Button3 = 353,
        Joystick1Button4 = 354, Joystick1Button5 = 355, Joystick1Button6 = 356, Joystick1Button7 = 357, Joystick1Button8 = 358, Joystick1Button9 = 359, Joystick1Button10 = 360, Joystick1Button11 = 361, Joystick1Button12 = 362, Joystick1Button13 = 363,
        Joystick1Button14 = 364, Joystick1Button15 = 365, Joystick1Button16 = 366, Joystick1Button17 = 367, Joystick1Button18 = 368, Joystick1Button19 = 369, Joystick2Button0 = 370, Joystick2Button1 = 371, Joystick2Button2 = 372, Joystick2Button3 = 373,
        Joystick2Button4 = 374, Joystick2Button5 = 375, Joystick2Button6 = 376, Joystick2Button7 = 377, Joystick2Button8 = 378, Joystick2Button9 = 379, Joystick2Button10 = 380, Joystick2Button11 = 381, Joystick2Button12 = 382, Joystick2Button13 = 383,
        Joystick2Button14 = 384, Joystick2Button15 = 385, Joystick2Button16 = 386, Joystick2Button17 = 387, Joystick2Button18 = 388, Joystick2Button19 = 389, Joystick3Button0 = 390, Joystick3Button1 = 391, Joystick3Button2 = 392, Joystick3Button3 = 393,
        Joystick3Button4 = 394, Joystick3Button5 = 395, Joystick3Button6 = 396, Joystick3Button7 = 397, Joystick3Button8 = 398, Joystick3Button9 = 399, Joystick3Button10 = 400, Joystick3Button11 = 401, Joystick3Button12 = 402, Joystick3Button13 = 403,
        Joystick3Button14 = 404, Joystick3Button15 = 405, Joystick3Button16 = 406, Joystick3Button17 = 407, Joystick3Button18 = 408, Joystick3Button19 = 409, Joystick4Button0 = 410, Joystick4Button1 = 411, Joystick4Button2 = 412, Joystick4Button3 = 413,
        Joystick4Button4 = 414, Joystick4Button5 = 415, Joystick4Button6 = 416, Joystick4Button7 = 417, Joystick4Button8 = 418, Joystick4Button9 = 419, Joystick4Button10 = 420, Joystick4Button11 = 421, Joystick4Button12 = 422, Joystick4Button13 = 423,
        Joystick4Button14 = 424, Joystick4Button15 = 425, Joystick4Button16 = 426, Joystick4Button17 = 427, Joystick4Button18 = 428, Joystick4Button19 = 429, Joystick5Button0 = 430, Joystick5Button1 = 431, Joystick5Button2 = 432, Joystick5Button3 = 433,
        Joystick5Button4 = 434, Joystick5Button5 = 435, Joystick5Button6 = 436, Joystick5Button7 = 437, Joystick5Button8 = 438, Joystick5Button9 = 439, Joystick5Button10 = 440, Joystick5Button11 = 441, Joystick5Button12 = 442, Joystick5Button13 = 443,
        Joystick5Button14 = 444, Joystick5Button15 = 445, Joystick5Button16 = 446, Joystick5Button17 = 447, Joystick5Button18 = 448, Joystick5Button19 = 449, Joystick6Button0 = 450, Joystick6Button1 = 451, Joystick6Button2 = 452, Joystick6Button3 = 453,
        Joystick6Button4 = 454, Joystick6Button5 = 455, Joystick6Button6 = 456, Joystick6Button7 = 457, Joystick6Button8 = 458, Joystick6Button9 = 459, Joystick6Button10 = 460, Joystick6Button11 = 461, Joystick6Button12 = 462, Joystick6Button13 = 463,
        Joystick6Button14 = 464, Joystick6Button15 = 465, Joystick6Button16 = 466, Joystick6Button17 = 467, Joystick6Button18 = 468, Joystick6Button19 = 469, Joystick7Button0 = 470, Joystick7Button1 = 471, Joystick7Button2 = 472, Joystick7Button3 = 473,
        Joystick7Button4 = 474, Joystick7Button5 = 475, Joystick7Button6 = 476, Joystick7Button7 = 477, Joystick7Button8 = 478, Joystick7Button9 = 479, Joystick7Button10 = 480, Joystick7Button11 = 481, Joystick7Button12 = 482, Joystick7Button13 = 483,
        Joystick7Button14 = 484, Joystick7Button15 = 485, Joystick7Button16 = 486, Joystick7Button17 = 487, Joystick7Button18 = 488, Joystick7Button19 = 489, Joystick8Button0 = 490, Joystick8Button1 = 491, Joystick8Button2 = 492, Joystick8Button3 = 493,
        Joystick8Button4 = 494, Joystick8Button5 = 495, Joystick8Button6 = 496, Joystick8Button7 = 497, Joystick8Button8 = 498, Joystick8Button9 = 499, Joystick8Button10 = 500, Joystick8Button11 = 501, Joystick8Button12 = 502, Joystick8Button13 = 503,
        Joystick8Button14 = 504, Joystick8Button15 = 505, Joystick8Button16 = 506, Joystick8Button17 = 507, Joystick8Button18 = 508, Joystick8Button19 = 509
    }
}
