/*
 * Sends the game's analytics events to GameAnalytics. Initialize rewrites the configured resource
 * currency names so that each holds only ASCII letters, and SendResourceEvent cleans each event's
 * resource type in the same way, so the two names agree. SendEvent checks the injected
 * AnalyticsSettings, then routes design, business, resource, error and video-ad events to senders
 * that turn them into GameAnalytics calls. Video-ad events become design events with a
 * colon-joined name. Other event types, and any event while analytics is disabled, return true
 * without being sent.
 */
using System.Text;
using System.Text.RegularExpressions;
using Zaltanix.Core.Analytics;
using GameAnalyticsSDK;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats.Analytics
{
    public sealed class GameAnalyticsProvider : IAnalyticsProvider
    {
        private static readonly Regex _regex = new Regex("^[a-zA-Z]+$");
        private static readonly Regex _cleanRegex = new Regex("[^a-zA-Z]");

        [Inject]
        private AnalyticsSettings _analyticsSettings;

        public void Initialize()
        {
            var resourcesId = GameAnalytics.SettingsGA.ResourceCurrencies;
            // Works in place on the SDK's settings list: a name like "Gold_Coins2" becomes
            // "GoldCoins", and a name with no letters becomes empty.
            for(int i = 0; i < resourcesId.Count; i++)
            {
                if(!IsValidResourceId(resourcesId[i]))
                {
                    UnityEngine.Debug.LogWarning($"Resource {resourcesId[i]} has no valid format for GA. Generating a valid name.");
                    resourcesId[i] = GenerateValidResourceId(resourcesId[i]);
                }
            }
        }

        public void SetUserId(string userId)
        {
        }

        public void SetCurrencyCode(string currencyCode)
        {
        }

        public void Resume()
        {
        }

        public bool SendEvent(IEvent analyticsEvent)
        {
            if(!_analyticsSettings.areAnalyticsEnabled)
                return true;

            switch(analyticsEvent)
            {
                case DesignEvent designEvent:
                    return SendDesignEvent(designEvent);

                case BusinessEvent businessEvent:
                    return SendBusinessEvent(businessEvent);

                case ResourceEvent resourceEvent:
                    return SendResourceEvent(resourceEvent);

                case ErrorEvent errorEvent:
                    // A message longer than 8192 characters is cut to its first 8191; for example,
                    // a 9000-character message keeps 8191 characters, and one of exactly 8192 is
                    // left unchanged. The event object itself is modified.
                    if(errorEvent.Message.Length > 8192 /*https://gameanalytics.com/docs/limits-quotas*/)
                    {
                        errorEvent.Message = errorEvent.Message.Substring(0, 8191);
                    }
                    return SendErrorEvent(errorEvent);

                case VideoAdEvent videoAdEvent:
                    return SendVideoAdEvent(videoAdEvent);
            }

            return true;
        }

        private bool SendErrorEvent(ErrorEvent errorEvent)
        {
            GameAnalytics.NewErrorEvent(ToErrorSeverity(errorEvent.Severity), errorEvent.Message);
            return true;
        }

        private bool SendDesignEvent(DesignEvent designEvent)
        {
            var eventName = GenerateDesignEventName(designEvent);
            // A value is passed only when the event carries one.
            if(designEvent.Value.HasValue)
                GameAnalytics.NewDesignEvent(eventName, designEvent.Value.Value);
            else
                GameAnalytics.NewDesignEvent(eventName);
            return true;
        }

        private bool SendBusinessEvent(BusinessEvent businessEvent)
        {
            // The price is sent in cents: 4.99 becomes 499, and the rounding absorbs float results
            // such as 498.99997.
            int price = Mathf.RoundToInt(businessEvent.Price * 100f); //Rounded to avoid cents miss match
            // Spaces are removed before "&" becomes "And", so "Gem Pack & More" gives
            // "GemPackAndMore".
            var itemId = businessEvent.ItemId.Replace(" ", string.Empty);
            itemId = itemId.Replace("&", "And");

            var signatureString = businessEvent.Signature;
            var receiptString = businessEvent.Receipt;
            GameAnalytics.NewBusinessEventGooglePlay(businessEvent.Currency, price, businessEvent.ItemType, itemId, businessEvent.Screen, receiptString, signatureString);
            return true;
        }
        
        private bool SendResourceEvent(ResourceEvent resourceEvent)
        {
            var operationType = ToFlowType(resourceEvent.OperationType);
            // The resource type is cleaned the same way as the configured names in Initialize, so
            // both use the same letters-only id.
            var resourceId = GenerateValidResourceId(resourceEvent.ResourceType);
            var itemType = resourceEvent.ItemType;
            var itemId = resourceEvent.ItemId;
            GameAnalytics.NewResourceEvent(operationType, resourceId, resourceEvent.ResourceAmount, itemType, itemId);
            return true;
        }

        private bool SendVideoAdEvent(VideoAdEvent videoAdEvent)
        {
            // The name is built from the action; then the provider, for FILL only; then
            // "Statistics" for DISMISSED, EXPIRED or FAILED, or the zone otherwise; then the event
            // name. A FILL with provider P, zone Z and name N yields action:P:Z:N, and a FAILED
            // one yields action:Statistics:N.
            var designName = new StringBuilder();

            designName.Append(videoAdEvent.action); //Action
            var action = videoAdEvent.action;
            if(action == VideoAdEvent.VIDEO_AD_EVENT_ACTION.FILL) //Video filled
                designName.Append(":").Append(videoAdEvent.adProvider); //VA Provider
            if(action == VideoAdEvent.VIDEO_AD_EVENT_ACTION.DISMISSED || action == VideoAdEvent.VIDEO_AD_EVENT_ACTION.EXPIRED || action == VideoAdEvent.VIDEO_AD_EVENT_ACTION.FAILED)
                designName.Append(":").Append("Statistics");
            else
            designName.Append(":").Append(videoAdEvent.zone); //Zone
            designName.Append(":");
            designName.Append(videoAdEvent.Name); //Event

            GameAnalytics.NewDesignEvent(designName.ToString());
            return true;
        }

        private string GenerateDesignEventName(DesignEvent designEvent)
        {
            var eventName = new StringBuilder();
            // Each category comes first, followed by a colon: categories Shop and Open with the
            // name Gems give "Shop:Open:Gems", and null categories leave just the name.
            if(designEvent.Categories != null)
            {
                foreach(var category in designEvent.Categories)
                {
                    eventName.Append(category);
                    eventName.Append(":");
                }
            }
            eventName.Append(designEvent.Name);
            return eventName.ToString();
        }

        private GAResourceFlowType ToFlowType(ResourceEvent.EType type)
        {
            switch(type)
            {
                case ResourceEvent.EType.SOURCE:
                    return GAResourceFlowType.Source;
                case ResourceEvent.EType.SINK:
                    return GAResourceFlowType.Sink;
                // Any other flow type throws InvalidCastException, which SendResourceEvent does
                // not catch.
                default:
                    throw new System.InvalidCastException($"No defined cast from {type} to type GAResourceFlowType");
            }
        }

        private GAErrorSeverity ToErrorSeverity(ErrorEvent.ESeverity severity)
        {
            switch(severity)
            {
                case ErrorEvent.ESeverity.CRITICAL:
                    return GAErrorSeverity.Critical;
                case ErrorEvent.ESeverity.DEBUG:
                    return GAErrorSeverity.Debug;
                case ErrorEvent.ESeverity.ERROR:
                    return GAErrorSeverity.Error;
                case ErrorEvent.ESeverity.INFO:
                    return GAErrorSeverity.Info;
                case ErrorEvent.ESeverity.WARNING:
                    return GAErrorSeverity.Warning;
                // Unrecognized severities are reported as Error.
                default:
                    return GAErrorSeverity.Error;
            }
        }

        public static bool IsValidResourceId(string resourceId)
        {
            // True only for one or more ASCII letters; an empty string, or a name with digits,
            // spaces or underscores, fails.
            return _regex.IsMatch(resourceId);
        }
        
        public static string GenerateValidResourceId(string resourceId)
        {
            // Deletes every character that is not an ASCII letter.
            return _cleanRegex.Replace(resourceId, string.Empty);
        }
    }
}
