// Stand-in for the GameAnalytics SDK for Unity (GameAnalyticsSDK): each event is printed and recorded
// in GameAnalytics.sent; the settings hold the resource currencies. Not GameAnalytics' code.
using System.Collections.Generic;
using GameAnalyticsSDK.Setup;
using StandIns;
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
    public class Settings : ScriptableObject
    {
        public List<string> ResourceCurrencies = new List<string>();
    }
}

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Undefined = 0, Debug = 1, Info = 2, Warning = 3, Error = 4, Critical = 5 }
    public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }

    public static class GameAnalytics
    {
        private static Settings _settings;

        static GameAnalytics() { Host.resetting += () => { sent.Clear(); _settings = null; }; }

        public static readonly List<string> sent = new List<string>();

        public static Settings SettingsGA
        {
            // The SDK reads its settings from an asset; this stub creates an empty Settings on
            // first read and drops it on reset, so ResourceCurrencies holds only what run-time
            // code adds.
            get { return _settings ?? (_settings = ScriptableObject.CreateInstance<Settings>()); }
        }

        public static void NewDesignEvent(string eventName)
        {
            SentLog.Add(sent, "GameAnalytics", "NewDesignEvent", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            SentLog.Add(sent, "GameAnalytics", "NewDesignEvent", eventName, eventValue);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            SentLog.Add(sent, "GameAnalytics", "NewErrorEvent", severity, message);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            SentLog.Add(sent, "GameAnalytics", "NewResourceEvent", flowType, currency, amount, itemType, itemId);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            SentLog.Add(sent, "GameAnalytics", "NewBusinessEventGooglePlay", currency, amount, itemType, itemId, cartType, receipt, signature);
        }
    }
}
