// Stand-in for the Unity engine: Analytics, Audio, SceneManagement, Social platforms, Rendering and Assertions modules.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
}

namespace UnityEngine.Assertions
{
    internal static class AssertionsModule { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

    public static class Analytics
    {
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> s_Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// Unlike Unity, which sends the event to the Analytics service and can return other
        /// results, this stub only keeps a copy of the data in s_Events, logs it, and always
        /// returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            lock (s_Events) s_Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            Debug.Log("Analytics event " + customEventName + " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { internal AudioMixer() { } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        /// <summary>
        /// No scene is loaded in this stub, unlike Unity; the call only logs the name and mode and
        /// returns a fresh AsyncOperation.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("LoadSceneAsync " + sceneName + " (" + mode + ")");
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    internal sealed class LocalUser : ILocalUser
    {
        bool m_Auth;
        public string id { get { return m_Auth ? "local-" + SystemInfo.deviceUniqueIdentifier.Substring(0, 16) : "0"; } }
        public string userName { get { return m_Auth ? Environment.UserName : "Lerpz"; } }
        public bool authenticated { get { return m_Auth; } }
        public void Authenticate(Action<bool> callback) { m_Auth = true; if (callback != null) callback(true); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_User = new LocalUser();
        public static ILocalUser localUser { get { return s_User; } }
    }
}
