/*
 * Forwards the game's analytics events to the Facebook SDK. Initialize starts the SDK, or reuses
 * it if it is already running, and marks the app active; Resume marks it active again. SendEvent
 * matches the event's runtime type and hands it to a private sender, which builds a parameter
 * dictionary and logs one purchase or app event. The injected AnalyticsSettings can switch all
 * sending off, and the injected static game model decides which resource spends are logged. Each
 * path through SendEvent returns true.
 */
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Core.Analytics;
using zaltanix.corebase;
using zaltanix.resources;
using Facebook.Unity;
using Zenject;

namespace zaltanix.idlecats.Analytics
{
    public sealed class FacebookAnalyticsProvider : IAnalyticsProvider
    {
        [Inject]
        private IGameStaticModel _gameStaticModel;

        [Inject]
        private AnalyticsSettings _analyticsSettings;

        public void Initialize()
        {
            // When the SDK is already initialized, ActivateApp runs at once; otherwise it runs in
            // the Init callback, so it waits until initialization has finished.
            if(FB.IsInitialized)
                FB.ActivateApp();
            else
            {
                FB.Init(() => { FB.ActivateApp();});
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
            // Does nothing while the SDK is not yet initialized, for example on a resume before
            // the Init callback has fired.
            if(FB.IsInitialized)
                FB.ActivateApp();
        }

        public bool SendEvent(IEvent analyticsEvent)
        {
            // With analytics disabled the event is dropped, but true is still returned, the same
            // result as a successful send.
            if(!_analyticsSettings.areAnalyticsEnabled) 
                return true;

            // Cases are tested top to bottom against the runtime type, so an event that matches
            // several patterns goes to the first; types with no case fall through to the final
            // return true without being sent.
            switch(analyticsEvent)
            {
                case BusinessEvent businessEvent:
                    return SendBusinessEvent(businessEvent);

                case DesignEvent designEvent:
                    return SendDesignEvent(designEvent);

                case ResourceEvent resourceEvent:
                    return SendResourceEvent(resourceEvent);

                case LevelAchievedEvent levelAchievedEvent:
                    return SendLevelAchievedEvent(levelAchievedEvent);

                case CompleteRegistrationEvent completeRegistrationEvent:
                    return SendCompleteRegistrationEvent(completeRegistrationEvent);

                case TutorialCompletionEvent tutorialCompletionEvent:
                    return SendTutorialCompletionEvent(tutorialCompletionEvent);

                case CheckoutInitiatedEvent checkoutInitiatedEvent:
                    // This sender's result is not returned; control breaks out of the switch and
                    // reaches the final return true.
                    SendCheckoutInitiatedEvent(checkoutInitiatedEvent);
                    break;

                case RateEvent rateEvent:
                    return SendRateEvent(rateEvent);

                case AchievementUnlockedEvent achievementUnlockedEvent:
                    return SendAchievementUnlockedEvent(achievementUnlockedEvent);
            }

            return true;
        }
        
        private bool SendBusinessEvent(BusinessEvent businessEvent)
        {
            // NumItems is fixed at 1, and the currency is passed both to LogPurchase and inside
            // the parameters.
            var parameters = new Dictionary<string, object>
                             {
                                 { AppEventParameterName.NumItems, 1 },
                                 { AppEventParameterName.ContentType, businessEvent.ItemType },
                                 { AppEventParameterName.ContentID, businessEvent.ItemId },
                                 { AppEventParameterName.Currency, businessEvent.Currency }
                             };

            FB.LogPurchase(businessEvent.Price, businessEvent.Currency, parameters);
            return true;
        }
        
        private bool SendDesignEvent(DesignEvent designEvent)
        {
            var name = designEvent.Name;
            var value = designEvent.Value;
            // A null Parameters map becomes an empty one, and each string value is cast to object
            // to fill the object-valued dictionary the SDK call receives.
            var parameters = (designEvent.Parameters ?? new Dictionary<string, string>()).ToDictionary(p => p.Key, p => (object)p.Value);

            FB.LogAppEvent(name, value, parameters);
            return true;
        }
        
        private bool SendResourceEvent(ResourceEvent resourceEvent)
        {
            var eventToken = AppEventName.SpentCredits;
            float resourceAmount = resourceEvent.ResourceAmount;
            var resource = _gameStaticModel.GetResource(resourceEvent.ResourceType);
            // A resource type for which the static model returns null is treated as non-premium.
            var isPremium = resource != null && resource.premium;

            // Only spending (SINK) of a premium resource is logged, as SpentCredits with the
            // amount as its value; earning, or spending a non-premium resource, returns true with
            // nothing logged.
            if(!isPremium || resourceEvent.OperationType != ResourceEvent.EType.SINK)
                return true;

            var parameters = new Dictionary<string, object>
                             {
                                 { AppEventParameterName.ContentType, resourceEvent.ItemType },
                                 { AppEventParameterName.ContentID, resourceEvent.ItemId },
                             };

            FB.LogAppEvent(eventToken, resourceAmount, parameters);
            return true;
        }
        
        private bool SendLevelAchievedEvent(LevelAchievedEvent levelAchievedEvent)
        {
            var eventToken = "fb_mobile_level_achieved";
            var parameters = new Dictionary<string, object> { { AppEventParameterName.Level, levelAchievedEvent.level } };

            // No value to sum is passed, only the level parameter.
            FB.LogAppEvent(eventToken, null, parameters);
            return true;
        }

        private bool SendCompleteRegistrationEvent(CompleteRegistrationEvent _)
        {
            var eventToken = AppEventName.CompletedRegistration;
            // Logged with neither a value nor parameters.
            FB.LogAppEvent(eventToken, null, null);
            return true;
        }

        private bool SendTutorialCompletionEvent(TutorialCompletionEvent tutorialCompletionEvent)
        {
            var eventToken = AppEventName.CompletedTutorial;
            // Success is sent as 1 or 0 rather than as a bool.
            var parameters = new Dictionary<string, object>
                             {
                                 { AppEventParameterName.Success, tutorialCompletionEvent.success ? 1 : 0 },
                                 { AppEventParameterName.ContentID, tutorialCompletionEvent.tutorialId }
                             };

            FB.LogAppEvent(eventToken, null, parameters);
            return true;
        }

        private bool SendCheckoutInitiatedEvent(CheckoutInitiatedEvent checkoutInitiatedEvent)
        {
            var eventToken = "fb_mobile_initiated_checkout";
            var value = checkoutInitiatedEvent.price;

            // Payment availability is likewise sent as 1 or 0, and NumItems is fixed at 1.
            var parameters = new Dictionary<string, object>
                             {
                                 { AppEventParameterName.NumItems, 1 },
                                 { AppEventParameterName.ContentType, checkoutInitiatedEvent.itemType },
                                 { AppEventParameterName.ContentID, checkoutInitiatedEvent.itemId },
                                 { AppEventParameterName.Currency, checkoutInitiatedEvent.currency },
                                 { AppEventParameterName.PaymentInfoAvailable, checkoutInitiatedEvent.isPaymentInfoAvailable ? 1 : 0 }
                             };

            FB.LogAppEvent(eventToken, value, parameters);
            return true;
        }
        
        private bool SendRateEvent(RateEvent rateEvent)
        {
            var eventToken = "fb_mobile_rate";
            var value = rateEvent.ratingValue;
            // The rating is the event value and the maximum rating travels as a parameter, so the
            // scale of the rating is kept.
            var parameters = new Dictionary<string, object>
                             {
                                 { AppEventParameterName.ContentType, rateEvent.contentType },
                                 { AppEventParameterName.ContentID, rateEvent.contentId },
                                 { AppEventParameterName.MaxRatingValue, rateEvent.maxRatingValue }
                             };

            FB.LogAppEvent(eventToken, value, parameters);
            return true;
        }

        private bool SendAchievementUnlockedEvent(AchievementUnlockedEvent achievementUnlockedEvent)
        {
            var eventToken = "fb_mobile_achievement_unlocked";
            var parameters = new Dictionary<string, object>
                             {
                                 { AppEventParameterName.Description, achievementUnlockedEvent.description }
                             };

            FB.LogAppEvent(eventToken, null, parameters);
            return true;
        }
    }
}
