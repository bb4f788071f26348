/*
 * Forwards the game's analytics events to Fabric Answers. SendEvent is the only public method that
 * does any work. It checks the injected AnalyticsSettings, tests the event against a fixed list of
 * event subclasses in order, and hands the first match to a private Send method. Each Send method
 * maps the event's fields onto an Answers call: the built-in calls for purchases, level ends,
 * logins, checkout and ratings, and LogCustom with a string-keyed attribute dictionary for the
 * rest. The lifecycle and user methods are empty, so the only state is the injected settings.
 */
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Core.Analytics;
using Fabric.Answers;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats.Analytics
{
    public sealed class FabricnalyticsProvider : IAnalyticsProvider
    {
        /// <summary>
        /// Filled by Zenject field injection; it must be set before SendEvent runs, because it is
        /// read on every call.
        /// </summary>
        [Inject] private AnalyticsSettings _analyticsSettings;

        public void Initialize()
        {
        }

        public void Resume()
        {
        }

        public bool SendEvent(IEvent analyticsEvent)
        {
            // When analytics are off the event is dropped but still reported as handled by
            // returning true, so callers see no failure.
            if (!_analyticsSettings.areAnalyticsEnabled)
            {
                return true;
            }
            
            //Current IEvent Subclasses
            var errorEvent = analyticsEvent as ErrorEvent;
            var videoAdEvent = analyticsEvent as VideoAdEvent;
            var businessEvent = analyticsEvent as BusinessEvent;
            var designEvent = analyticsEvent as DesignEvent;
            var resourceEvent = analyticsEvent as ResourceEvent;
            var levelAchievedEvent = analyticsEvent as LevelAchievedEvent;
            var completeRegistrationEvent = analyticsEvent as CompleteRegistrationEvent;
            var tutorialCompletionEvent = analyticsEvent as TutorialCompletionEvent;
            var checkoutInitiatedEvent = analyticsEvent as CheckoutInitiatedEvent;
            var rateEvent = analyticsEvent as RateEvent;
            var achievementUnlockedEvent = analyticsEvent as AchievementUnlockedEvent;

            // The checks run in this order, so an event that matched more than one of these types
            // would go to the earliest branch.
            if (errorEvent != null)
            {
                // Long messages are cut before sending: a 10000-character message becomes its
                // first 8191 characters, while one of exactly 8192 characters is sent unchanged.
                if (errorEvent.Message.Length > 8192)
                {
                    errorEvent.Message = errorEvent.Message.Substring(0, 8191);
                }

                return SendErrorEvent(errorEvent);
            }
            if (videoAdEvent != null)
            {
                return SendVideoAdEvent(videoAdEvent);
            }
            if (businessEvent != null)
            {
                return SendBusinessEvent(businessEvent);
            }
            if (designEvent != null)
            {
                return SendDesignEvent(designEvent);
            }
            if (resourceEvent != null)
            {
                return SendResourceEvent(resourceEvent);
            }
            if (levelAchievedEvent != null)
            {
                return SendLevelAchievedEvent(levelAchievedEvent);
            }
            if (completeRegistrationEvent != null)
            {
                return SendCompleteRegistrationEvent(completeRegistrationEvent);
            }
            if (tutorialCompletionEvent != null)
            {
                return SendTutorialCompletionEvent(tutorialCompletionEvent);
            }
            if (checkoutInitiatedEvent != null)
            {
                SendCheckoutInitiatedEvent(checkoutInitiatedEvent);
            }
            if (rateEvent != null)
            {
                return SendRateEvent(rateEvent);
            }
            if (achievementUnlockedEvent != null)
            {
                return SendAchievementUnlockedEvent(achievementUnlockedEvent);
            }

            // Reached for any event type not listed above; the event is ignored and still counts
            // as sent.
            return true;
        }

        /// <summary>
        /// Nothing is stored here; purchase and checkout calls take the currency from each event
        /// instead.
        /// </summary>
        public void SetCurrencyCode(string currencyCode)
        {
        }

        public void SetUserId(string userId)
        {
        }

        private bool SendErrorEvent(ErrorEvent errorEvent)
        {
            //Setting up details
            var details = new Dictionary<string, object>();
            // Severity is sent as its string form rather than as the raw value.
            details.Add("severity", errorEvent.Severity.ToString());
            details.Add("message",errorEvent.Message);
            //Logging the event
            Answers.LogCustom("Error", details);

            return true;
        }

        private bool SendVideoAdEvent(VideoAdEvent videoAdEvent)
        {
            //Setting up details
            var details = new Dictionary<string, object>();
            // Only action is converted to a string; zone and provider are passed as they are.
            details.Add("action", videoAdEvent.action.ToString());
            details.Add("zone", videoAdEvent.zone);
            details.Add("ad provider", videoAdEvent.adProvider);
            //Logging the event
            Answers.LogCustom("video", details);

            return true;
        }

        /// <summary>
        /// Logs a completed purchase with success fixed to true. ItemId fills both the item name
        /// and the item id, and the price is cast to decimal as LogPurchase takes it.
        /// </summary>
        private bool SendBusinessEvent(BusinessEvent businessEvent)
        {
            //Logging the event
            Answers.LogPurchase(
                price: (decimal) businessEvent.Price,
                currency: businessEvent.Currency,
                success: true,
                itemName: businessEvent.ItemId,
                itemType: businessEvent.ItemType,
                itemId: businessEvent.ItemId,
                customAttributes: null);

            return true;
        }

        private bool SendDesignEvent(DesignEvent designEvent)
        {
            var eventName = designEvent.Name;
            // A null Parameters map is treated as empty. Values are boxed to object because
            // LogCustom takes a Dictionary<string, object>.
            var dic = (designEvent.Parameters ?? new Dictionary<string, string>()).ToDictionary(p => p.Key, p => (object)p.Value);

            // A caller-supplied "value" parameter takes precedence; designEvent.Value is only
            // added when that key is absent.
            if (!dic.ContainsKey("value"))
            {
                dic.Add("value", designEvent.Value);
            }

            Answers.LogCustom(eventName, dic);

            return true;
        }

        private bool SendResourceEvent(ResourceEvent resourceEvent)
        {            
            //Setting up details
            var details = new Dictionary<string, object>();
            // The operation type is sent as its string form under "flow", next to the raw resource
            // fields.
            details.Add("flow", resourceEvent.OperationType.ToString());
            details.Add("type",resourceEvent.ResourceType);
            details.Add("amount", resourceEvent.ResourceAmount);   
            details.Add("item type", resourceEvent.ItemType);
            details.Add("item id", resourceEvent.ItemId);
            //Logging the event
            Answers.LogCustom("resource", details);

            return true;
        }

        /// <summary>
        /// Reports the level as a finished, successful level end whose name is built from the
        /// number, e.g. level 5 becomes "level_5", with the score passed through.
        /// </summary>
        private bool SendLevelAchievedEvent(LevelAchievedEvent levelAchievedEvent)
        {
            //Logging the event
            Answers.LogLevelEnd(
                levelName: "level_" + levelAchievedEvent.level,
                levelScore: levelAchievedEvent.score,
                success: true,
                customAttributes: null);

            return true;
        }
        
        private bool SendCompleteRegistrationEvent(CompleteRegistrationEvent completeRegistrationEvent)
        {
            //Logging the event
            Answers.LogLogin(
                method: "registration",
                success: true,
                customAttributes: null);

            return true;
        }

        /// <summary>
        /// Reuses LogLevelEnd for tutorials: tutorial "intro" becomes "tutorial_intro", scored 1
        /// when successful and 0 otherwise, with success passed through.
        /// </summary>
        private bool SendTutorialCompletionEvent(TutorialCompletionEvent tutorialCompletionEvent)
        {
            //Logging the event
            Answers.LogLevelEnd(
                levelName: "tutorial_" + tutorialCompletionEvent.tutorialId,
                levelScore: tutorialCompletionEvent.success ? 1 : 0,
                success: tutorialCompletionEvent.success,
                customAttributes: null);

            return true;
        }

        private bool SendCheckoutInitiatedEvent(CheckoutInitiatedEvent checkoutInitiatedEvent)
        {
            var details = new Dictionary<string, object>();
            details.Add("content type", checkoutInitiatedEvent.itemType);
            details.Add("item id", checkoutInitiatedEvent.itemId);
            // The flag is sent as 1 or 0, and the checkout below always reports a single item.
            details.Add("payment info available", checkoutInitiatedEvent.isPaymentInfoAvailable ? 1 : 0);
            
            //Logging the event
            Answers.LogStartCheckout(
                price: (decimal)checkoutInitiatedEvent.price,
                currency: checkoutInitiatedEvent.currency,
                itemCount: 1,
                customAttributes: details);

            return true;
        }

        /// <summary>
        /// The maximum rating travels as a custom attribute because LogRating has no parameter for
        /// it.
        /// </summary>
        private bool SendRateEvent(RateEvent rateEvent)
        {
            var details = new Dictionary<string, object>();
            details.Add("max rating value", rateEvent.maxRatingValue);
            
            // The cast to int drops any fractional part of the rating, and contentId fills both
            // the content name and the content id.
            Answers.LogRating(
                rating: (int) rateEvent.ratingValue,
                contentName: rateEvent.contentId,
                contentType: rateEvent.contentType,
                contentId: rateEvent.contentId,
                customAttributes: details);

            return true;
        }

        private bool SendAchievementUnlockedEvent(AchievementUnlockedEvent achievementUnlockedEvent)
        {
            // Sent as a custom event whose only attribute is the achievement description.
            string eventName = "Achievement unlocked";
            Dictionary<string, object> details = new Dictionary<string, object>
            {
                {"description", achievementUnlockedEvent.description}
            };
            
            Answers.LogCustom(eventName, details);

            return true;
        }
    }
}
