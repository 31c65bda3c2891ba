// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics, GAProgressionStatus): events are
// logged; nothing is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Each event becomes one Debug.Log line; the SDK's enum also has Undefined and Fail.
    /// </summary>
    public enum GAProgressionStatus { Start = 1, Complete = 2 }

    public class GameAnalytics : MonoBehaviour
    {
        public static void NewDesignEvent(string eventName) { Record("design " + eventName); }

        public static void NewDesignEvent(string eventName, float eventValue) { Record("design " + eventName + " = " + eventValue); }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("progression " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03);
        }

        private static void Record(string entry)
        {
            Debug.Log("GameAnalytics: " + entry);
        }
    }
}
