// Stand-in for Fabric's Answers (Fabric.Answers): each event is printed and recorded in Answers.sent.
// Not Twitter's or Google's code.
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        /// <summary>
        /// Each Host.resetting empties sent, so a test sees only events logged since the last
        /// reset; the real Answers keeps no such list and hands each event to its service for
        /// upload.
        /// </summary>
        static Answers() { Host.resetting += () => sent.Clear(); }

        public static readonly List<string> sent = new List<string>();

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            SentLog.Add(sent, "Answers", "LogCustom", eventName, customAttributes);
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            SentLog.Add(sent, "Answers", "LogPurchase", price, currency, success, itemName, itemType, itemId, customAttributes);
        }

        public static void LogLevelEnd(string levelName = null, double? levelScore = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            SentLog.Add(sent, "Answers", "LogLevelEnd", levelName, levelScore, success, customAttributes);
        }

        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            SentLog.Add(sent, "Answers", "LogLogin", method, success, customAttributes);
        }

        public static void LogStartCheckout(decimal? price = null, string currency = null, int? itemCount = null, Dictionary<string, object> customAttributes = null)
        {
            SentLog.Add(sent, "Answers", "LogStartCheckout", price, currency, itemCount, customAttributes);
        }

        public static void LogRating(int? rating = null, string contentName = null, string contentType = null, string contentId = null,
            Dictionary<string, object> customAttributes = null)
        {
            SentLog.Add(sent, "Answers", "LogRating", rating, contentName, contentType, contentId, customAttributes);
        }
    }
}
