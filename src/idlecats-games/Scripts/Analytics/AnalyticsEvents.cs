/*
 * Data-only events passed to IAnalyticsProvider.SendEvent; the constructor-built ones expose
 * read-only properties, the others public fields set after creation.
 */
using System.Collections.Generic;

namespace Zaltanix.Core.Analytics
{
    public class DesignEvent : IEvent
    {
        /// <summary>
        /// Stores parameters and categories by reference, so changes the caller makes later show in
        /// the event; a null value means the event carries no number.
        /// </summary>
        public DesignEvent(string name, IDictionary<string, string> parameters, IList<string> categories, float? value)
        {
            Name = name;
            Parameters = parameters;
            Categories = categories;
            Value = value;
        }

        public string Name { get; private set; }
        public IDictionary<string, string> Parameters { get; private set; }
        public IList<string> Categories { get; private set; }
        public float? Value { get; private set; }
    }

    public class ResourceEvent : IEvent
    {
        /// <summary>
        /// IN and OUT share the values of SOURCE and SINK, so an event cannot tell which name was
        /// used and its ToString may print either.
        /// </summary>
        public enum EType { SOURCE, SINK, IN = SOURCE, OUT = SINK }

        public ResourceEvent(EType operationType, string itemType, string itemId, int resourceAmount, string resourceType)
        {
            OperationType = operationType;
            ItemType = itemType;
            ItemId = itemId;
            ResourceAmount = resourceAmount;
            ResourceType = resourceType;
        }

        public EType OperationType { get; private set; }
        public string ItemType { get; private set; }
        public string ItemId { get; private set; }
        public int ResourceAmount { get; private set; }
        public string ResourceType { get; private set; }
    }

    public class ErrorEvent : IEvent
    {
        /// <summary>
        /// Values run from DEBUG 0 up to CRITICAL 4, so a severity can be compared against a
        /// threshold such as WARNING.
        /// </summary>
        public enum ESeverity { DEBUG, INFO, WARNING, ERROR, CRITICAL }

        public ErrorEvent(string name, ESeverity severity, string message)
        {
            Name = name;
            Severity = severity;
            Message = message;
        }

        public string Name { get; private set; }
        public ESeverity Severity { get; private set; }
        /// <summary>
        /// Unlike the other properties, settable after construction.
        /// </summary>
        public string Message { get; set; }
    }

    public class BusinessEvent : IEvent
    {
        /// <summary>
        /// Keeps the numeric price and its display string side by side; receipt and signature are
        /// passed through as given.
        /// </summary>
        public BusinessEvent(string itemType, string itemId, float price, string priceString, string currency,
            string receipt, string signature, string screen)
        {
            ItemType = itemType;
            ItemId = itemId;
            Price = price;
            PriceString = priceString;
            Currency = currency;
            Receipt = receipt;
            Signature = signature;
            Screen = screen;
        }

        public string ItemType { get; private set; }
        public string ItemId { get; private set; }
        public float Price { get; private set; }
        public string PriceString { get; private set; }
        public string Currency { get; private set; }
        public string Receipt { get; private set; }
        public string Signature { get; private set; }
        public string Screen { get; private set; }
    }

    public class VideoAdEvent : IEvent
    {
        public enum VIDEO_AD_EVENT_ACTION { FILL, DISMISSED, EXPIRED, FAILED }

        /// <summary>
        /// Public fields set after construction; Name has a public setter too.
        /// </summary>
        public VIDEO_AD_EVENT_ACTION action;
        public string adProvider;
        public string zone;
        public string Name { get; set; }
    }

    /// <summary>
    /// These carry no data; the type alone is the event.
    /// </summary>
    public class LoginEvent : IEvent { }

    public class CompleteRegistrationEvent : IEvent { }

    public class OpenedFromPushNotificationEvent : IEvent { }

    public class RateEvent : IEvent
    {
        /// <summary>
        /// A float rating out of an int maximum, such as 4.5 of 5.
        /// </summary>
        public float ratingValue;
        public int maxRatingValue;
        public string contentType;
        public string contentId;
    }

    public class LevelAchievedEvent : IEvent
    {
        public int level;
        public int score;
    }

    public class TutorialCompletionEvent : IEvent
    {
        public string tutorialId;
        public bool success;
    }

    /// <summary>
    /// Each of these three carries only a free-text description.
    /// </summary>
    public class SocialInviteEvent : IEvent
    {
        public string description;
    }

    public class SocialShareEvent : IEvent
    {
        public string description;
    }

    public class AchievementUnlockedEvent : IEvent
    {
        public string description;
    }

    public class CheckoutInitiatedEvent : IEvent
    {
        /// <summary>
        /// Fields mirror those of BusinessEvent without receipt, signature or screen.
        /// </summary>
        public string itemType;
        public string itemId;
        public float price;
        public string currency;
        public bool isPaymentInfoAvailable;
    }
}
