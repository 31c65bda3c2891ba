// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics, GAProgressionStatus): events are
// recorded in a list and logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start = 1, Complete = 2 }

    public class GameAnalytics : MonoBehaviour
    {
        internal static readonly List<string> recorded = new List<string>();

        public static void NewDesignEvent(string eventName) { Record("design " + eventName); }

        public static void NewDesignEvent(string eventName, float eventValue) { Record("design " + eventName + " = " + eventValue); }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("progression " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03);
        }

        private static void Record(string entry)
        {
            lock (recorded) recorded.Add(entry);
            Debug.Log("GameAnalytics: " + entry);
        }
    }
}
