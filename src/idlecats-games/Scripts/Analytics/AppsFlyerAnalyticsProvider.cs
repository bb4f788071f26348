/*
 * Forwards game analytics events to the AppsFlyer SDK as named rich events whose parameters are
 * string-to-string dictionaries. Initialize configures the SDK with the key, app ID,
 * conversion-data loading and an in-app validation listener. SetUserId and SetCurrencyCode pass
 * their values straight to the SDK. SendEvent first checks the AnalyticsSettings switch, then
 * matches the event against concrete event types in a fixed order and hands it to a private method
 * that builds the AppsFlyer event name and parameters. Resource events also consult
 * IGameStaticModel, so only spending of premium resources is reported.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Zaltanix.Analytics.Settings;
using zaltanix.corebase;
using zaltanix.idlecats.domain;
using zaltanix.resources;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace zaltanix.idlecats.Analytics
{
    public class AppsFlyerAnalyticsProvider : IAnalyticsProvider
    {
        /// <summary>
        /// Dependencies are stored here once; the properties have private setters and nothing else
        /// in the class assigns them, so they stay fixed after construction.
        /// </summary>
        public AppsFlyerAnalyticsProvider(AppsFlyerSettings appsFlyerSettings,
            AnalyticsSettings analyticsSettings, IGameStaticModel gameStaticModel)
        {
            AppsFlyerSettings = appsFlyerSettings;
            AnalyticsSettings = analyticsSettings;
            GameStaticModel = gameStaticModel;
        }

        protected AppsFlyerSettings AppsFlyerSettings { get; private set; }
        protected AnalyticsSettings AnalyticsSettings { get; private set; }
        protected IGameStaticModel GameStaticModel { get; private set; }

        /// <summary>
        /// SetupAndroid carries a Conditional attribute, so this call exists only in builds where
        /// UNITY_ANDROID is defined; in any other build Initialize does nothing.
        /// </summary>
        public void Initialize()
        {
            SetupAndroid();
        }

        [Conditional("DEVELOPMENT_BUILD")]
        private void SetupDebug()
        {
            Debug.Log("#AppsFlyer# Enabling debug for AppsFlyer.");
            AppsFlyer.setIsDebug(true);
        }

        [Conditional("UNITY_ANDROID")]
        private void SetupAndroid()
        {
            Debug.Log("#AppsFlyer# Initializing for Android.");
            AppsFlyer.setAppsFlyerKey(AppsFlyerSettings.AppKey);
            AppsFlyer.setAppID(AppsFlyerSettings.AndroidId);
            // The second argument is the name the SDK uses to deliver its callbacks; the same name
            // is given to createValidateInAppListener below, so the two strings must stay
            // identical.
            AppsFlyer.init(AppsFlyerSettings.AppKey, "AppsFlyerTrackerCallbacks");
            AppsFlyer.loadConversionData("StartUp");
            // Registers the success and failure method names that the SDK calls on that receiver
            // when it validates an in-app purchase.
            AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks",
                "onInAppBillingSuccess", "onInAppBillingFailure");

            Debug.Log("#AppsFlyer# Initialization done.");
        }

        [Conditional("UNITY_IOS")]
        private void SetupiOS()
        {
            Debug.Log("#AppsFlyer# Initializing for iOS.");
            AppsFlyer.setAppsFlyerKey(AppsFlyerSettings.AppKey);
            AppsFlyer.setAppID(AppsFlyerSettings.AppleId);
            AppsFlyer.getConversionData();
            AppsFlyer.trackAppLaunch();
            Debug.Log("#AppsFlyer# Initialization done.");
        }

        public void SetUserId(string userId)
        {
            Debug.Log("#AppsFlyer# Setting user ID as " + userId);
            AppsFlyer.setCustomerUserID(userId);
        }

        public void SetCurrencyCode(string currencyCode)
        {
            Debug.Log("#AppsFlyer# Setting currency code as " + currencyCode);
            AppsFlyer.setCurrencyCode(currencyCode);
        }

        public void Resume()
        {
        }

        /// <summary>
        /// Returns true both when analytics are disabled and when no branch matches, so a true
        /// result does not mean anything reached AppsFlyer. Checks run top to bottom and the first
        /// matching type wins, so an event class that derives from an earlier-listed type would be
        /// handled by the earlier branch.
        /// </summary>
        public bool SendEvent(IEvent analyticsEvent)
        {
            //Bypass if analytics is not enabled
            if (!AnalyticsSettings.areAnalyticsEnabled)
            {
                return true;
            }

            var businessEvent = analyticsEvent as BusinessEvent;
            if (businessEvent != null)
                return SendBusinessEvent(businessEvent);

            var designEvent = analyticsEvent as DesignEvent;
            if (designEvent != null)
                return SendDesignEvent(designEvent);

            var resourceEvent = analyticsEvent as ResourceEvent;
            if (resourceEvent != null)
                return SendResourceEvent(resourceEvent);

            var levelAchievedEvent = analyticsEvent as LevelAchievedEvent;
            if (levelAchievedEvent != null)
                return SendLevelAchievedEvent(levelAchievedEvent);

            var completeRegistrationEvent = analyticsEvent as CompleteRegistrationEvent;
            if (completeRegistrationEvent != null)
                return SendCompleteRegistrationEvent(completeRegistrationEvent);

            var tutorialCompletionEvent = analyticsEvent as TutorialCompletionEvent;
            if (tutorialCompletionEvent != null)
                return SendTutorialCompletionEvent(tutorialCompletionEvent);

            var checkoutInitiatedEvent = analyticsEvent as CheckoutInitiatedEvent;
            if (checkoutInitiatedEvent != null)
                SendCheckoutInitiatedEvent(checkoutInitiatedEvent);

            var rateEvent = analyticsEvent as RateEvent;
            if (rateEvent != null)
                return SendRateEvent(rateEvent);

            var achievementUnlockedEvent = analyticsEvent as AchievementUnlockedEvent;
            if (achievementUnlockedEvent != null)
                return SendAchievementUnlockedEvent(achievementUnlockedEvent);

            var socialShareEvent = analyticsEvent as SocialShareEvent;
            if (socialShareEvent != null)
                return SendSocialShareEvent(socialShareEvent);

            var socialInviteEvent = analyticsEvent as SocialInviteEvent;
            if (socialInviteEvent != null)
                return SendSocialInviteEvent(socialInviteEvent);

            var loginEvent = analyticsEvent as LoginEvent;
            if (loginEvent != null)
                return SendLoginEvent(loginEvent);

            var openedFromPushNotificationEvent = analyticsEvent as OpenedFromPushNotificationEvent;
            if (openedFromPushNotificationEvent != null)
                return SendOpenedFromPushNotificationEvent(openedFromPushNotificationEvent);

            return true;
        }

        /// <summary>
        /// Each business event is reported as one purchase with af_quantity fixed at "1". The price
        /// uses the invariant culture so the decimal separator is always a dot: a price of 4.99 is
        /// sent as "4.99" even on a device whose culture writes "4,99".
        /// </summary>
        private bool SendBusinessEvent(BusinessEvent businessEvent)
        {
            var eventName = "af_purchase";
            var eventValue = new Dictionary<string, string>
            {
                {"af_content_type", businessEvent.ItemType},
                {"af_content_id", businessEvent.ItemId},
                {"af_currency", businessEvent.Currency},
                {"af_quantity", "1"},
                {"af_revenue", businessEvent.Price.ToString(CultureInfo.InvariantCulture)}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);
            return true;
        }

        private bool SendDesignEvent(DesignEvent designEvent)
        {
            // The event name goes through ToDashSeparated before sending. The parameters are
            // passed only if their runtime type is Dictionary<string, string>; for any other type
            // the as-cast yields null, and null is what trackRichEvent receives.
            var eventName = designEvent.Name.ToDashSeparated();
            var eventParameters = designEvent.Parameters as Dictionary<string, string>;

            AppsFlyer.trackRichEvent(eventName, eventParameters);

            return true;
        }

        private bool SendResourceEvent(ResourceEvent resourceEvent)
        {
            // Only OUT operations on premium resources are reported. An unknown resource type, a
            // non-premium resource or an incoming amount returns true without calling the SDK.
            var resource = GameStaticModel.GetResource(resourceEvent.ResourceType);
            if (resource == null || resource.premium == false ||
                resourceEvent.OperationType != ResourceEvent.EType.OUT)
            {
                return true;
            }

            // Example: an OUT of 50 of a premium resource for an item with id "x" sends
            // af_spent_credits with af_price "50" and af_content_id "x".
            const string eventName = "af_spent_credits";
            var eventValue = new Dictionary<string, string>
            {
                {"af_price", resourceEvent.ResourceAmount.ToString()},
                {"af_content_type", resourceEvent.ItemType},
                {"af_content_id", resourceEvent.ItemId}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);
            return true;
        }

        /// <summary>
        /// Level and score are converted with ToString, because the SDK takes only string values.
        /// </summary>
        private bool SendLevelAchievedEvent(LevelAchievedEvent levelAchievedEvent)
        { 
            const string eventName = "af_level_achieved";
            var eventValue = new Dictionary<string, string>
            {
                {"af_level", levelAchievedEvent.level.ToString()},
                {"af_score", levelAchievedEvent.score.ToString()}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        /// <summary>
        /// Sent with an empty parameter dictionary; nothing on the event object is read.
        /// </summary>
        private bool SendCompleteRegistrationEvent(CompleteRegistrationEvent completeRegistrationEvent)
        {
            const string eventName = "af_complete_registration";
            var eventValue = new Dictionary<string, string>();

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        private bool SendTutorialCompletionEvent(TutorialCompletionEvent tutorialCompletionEvent)
        {
            const string eventName = "af_tutorial_completion";
            var eventValue = new Dictionary<string, string>
            {
                {"af_success", tutorialCompletionEvent.success.ToString()},
                {"af_content_id", tutorialCompletionEvent.tutorialId}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        private bool SendCheckoutInitiatedEvent(CheckoutInitiatedEvent checkoutInitiatedEvent)
        {
            return true;
        }

        /// <summary>
        /// Both the rating and its maximum are sent, so the receiver can read a rating such as 4
        /// against a maximum of 5.
        /// </summary>
        private bool SendRateEvent(RateEvent rateEvent)
        {
            const string eventName = "af_rate";
            var eventValue = new Dictionary<string, string>
            {
                {"af_rating_value", rateEvent.ratingValue.ToString()},
                {"af_content_type", rateEvent.contentType},
                {"af_content_id", rateEvent.contentId},
                {"af_max_rating_value", rateEvent.maxRatingValue.ToString()}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        /// <summary>
        /// Only the description text is sent as af_description.
        /// </summary>
        private bool SendAchievementUnlockedEvent(AchievementUnlockedEvent achievementUnlockedEvent)
        {
            const string eventName = "af_achievement_unlocked";
            var eventValue = new Dictionary<string, string>
            {
                {"af_description", achievementUnlockedEvent.description}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        /// <summary>
        /// Uses the same single af_description parameter as the achievement and invite events; only
        /// the event name differs.
        /// </summary>
        private bool SendSocialShareEvent(SocialShareEvent socialShareEvent)
        {
            const string eventName = "af_share";
            var eventValue = new Dictionary<string, string>
            {
                {"af_description", socialShareEvent.description}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        private bool SendSocialInviteEvent(SocialInviteEvent socialInviteEvent)
        {
            const string eventName = "af_invite";
            var eventValue = new Dictionary<string, string>
            {
                {"af_description", socialInviteEvent.description}
            };

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        /// <summary>
        /// Like the registration event, this sends only the event name with an empty dictionary.
        /// </summary>
        private bool SendLoginEvent(LoginEvent loginEvent)
        {
            const string eventName = "af_login";
            var eventValue = new Dictionary<string, string>();

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }

        /// <summary>
        /// No data is read from the push event; only its occurrence is tracked.
        /// </summary>
        private bool SendOpenedFromPushNotificationEvent(OpenedFromPushNotificationEvent openedFromPushNotificationEvent)
        {
            const string eventName = "af_opened_from_push_notification";
            var eventValue = new Dictionary<string, string>();

            AppsFlyer.trackRichEvent(eventName, eventValue);

            return true;
        }
    }
}
