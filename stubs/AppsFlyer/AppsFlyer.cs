// Stand-in for the AppsFlyer SDK for Unity (the AppsFlyer class): each call is printed and recorded in
// AppsFlyer.sent. Not AppsFlyer's code.
using System.Collections.Generic;
using StandIns;
using UnityEngine;

public static class AppsFlyer
{
    /// <summary>
    /// The record is emptied whenever Host.resetting fires; AppsFlyer's own class keeps no such
    /// record.
    /// </summary>
    static AppsFlyer() { Host.resetting += () => sent.Clear(); }

    public static readonly List<string> sent = new List<string>();

    public static void setIsDebug(bool shouldEnable) { SentLog.Add(sent, "AppsFlyer", "setIsDebug", shouldEnable); }
    public static void setAppsFlyerKey(string key) { SentLog.Add(sent, "AppsFlyer", "setAppsFlyerKey", key); }
    public static void setAppID(string appleAppId) { SentLog.Add(sent, "AppsFlyer", "setAppID", appleAppId); }
    public static void init(string devKey, string callbackObject) { SentLog.Add(sent, "AppsFlyer", "init", devKey, callbackObject); }
    public static void loadConversionData(string callbackObject) { SentLog.Add(sent, "AppsFlyer", "loadConversionData", callbackObject); }
    public static void getConversionData() { SentLog.Add(sent, "AppsFlyer", "getConversionData"); }
    public static void trackAppLaunch() { SentLog.Add(sent, "AppsFlyer", "trackAppLaunch"); }
    public static void setCustomerUserID(string id) { SentLog.Add(sent, "AppsFlyer", "setCustomerUserID", id); }
    public static void setCurrencyCode(string currencyCode) { SentLog.Add(sent, "AppsFlyer", "setCurrencyCode", currencyCode); }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        SentLog.Add(sent, "AppsFlyer", "createValidateInAppListener", aObject, callbackMethod, callbackFailedMethod);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        SentLog.Add(sent, "AppsFlyer", "trackRichEvent", eventName, eventValues);
    }
}
