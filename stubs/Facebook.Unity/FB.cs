// Stand-in for the Facebook SDK for Unity (Facebook.Unity FB, AppEventName, AppEventParameterName):
// Init succeeds at once; each app event and purchase is printed and recorded in FB.sent. Not Facebook's code.
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        static FB() { Host.resetting += () => { IsInitialized = false; sent.Clear(); }; }

        public static readonly List<string> sent = new List<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The real SDK initializes asynchronously and calls onInitComplete later; this stub calls
        /// it before Init returns and ignores onHideUnity and authResponse.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            SentLog.Add(sent, "Facebook", "Init");
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            if (CheckInit()) SentLog.Add(sent, "Facebook", "ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            if (CheckInit()) SentLog.Add(sent, "Facebook", "LogAppEvent", logEvent, valueToSum, parameters);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            if (CheckInit()) SentLog.Add(sent, "Facebook", "LogPurchase", logPurchase, currency, parameters);
        }

        /// <summary>
        /// Before Init the real SDK throws a NullReferenceException; this stub logs an error and
        /// drops the call.
        /// </summary>
        private static bool CheckInit()
        {
            if (IsInitialized) return true;
            Debug.LogError("Facebook: FB.Init() has not been called");
            return false;
        }
    }

    public static class AppEventName
    {
        public const string CompletedRegistration = "fb_mobile_complete_registration";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
        public const string SpentCredits = "fb_mobile_spent_credits";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
        public const string Level = "fb_level";
        public const string MaxRatingValue = "fb_max_rating_value";
        public const string NumItems = "fb_num_items";
        public const string PaymentInfoAvailable = "fb_payment_info_available";
        public const string Success = "fb_success";
    }
}
