/*
 * Analytics provider that writes design, resource, error and business events to the Unity console
 * instead of sending them anywhere; its setup methods do nothing.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using UnityEngine;

namespace zaltanix.idlecats.Analytics
{
    public class EditorAnalyticsProvider : IAnalyticsProvider
    {
        public void Initialize()
        {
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

        /// <summary>
        /// Each cast variable has the static subtype, so the calls below resolve to the matching
        /// private SendEvent overload instead of recursing into this one. Unhandled event types
        /// return false, whereas AppsFlyerAnalyticsProvider returns true.
        /// </summary>
        public bool SendEvent(IEvent analyticsEvent)
        {
            var designEvent = analyticsEvent as DesignEvent;
            var resourceEvent = analyticsEvent as ResourceEvent;
            var errorEvent = analyticsEvent as ErrorEvent;
            var businessEvent = analyticsEvent as BusinessEvent;

            if (designEvent != null)
            {
                return SendEvent(designEvent);
            }
            if (resourceEvent != null)
            {
                return SendEvent(resourceEvent);
            }
            if (errorEvent != null)
            {
                return SendEvent(errorEvent);
            }
            if (businessEvent != null)
            {
                return SendEvent(businessEvent);
            }

            return false;
        }

        private bool SendEvent(DesignEvent designEvent)
        {
            string message;
            // With no categories, only the name is shown. Each parameter then adds its own
            // "key:value" line, and a non-null Value adds a final line.
            if (designEvent.Categories != null)
            {
                message = string.Format("#Analytics#[Design -> {0}/{1}]", designEvent.Categories.ToReadableString("/"),
                    designEvent.Name);
            }
            else
            {
                message = string.Format("#Analytics#[Design -> {0}]", designEvent.Name);
            }

            if (designEvent.Parameters != null)
            {
                foreach (var item in designEvent.Parameters)
                {
                    message += "\n" + item.Key + ":" + item.Value;
                }
            }

            if (designEvent.Value != null)
            {
                message += "\n" + designEvent.Value;
            }

            Debug.Log(message);
            return true;
        }

        private bool SendEvent(ResourceEvent resourceEvent)
        {
            // IN gives "+" and every other operation type gives "-". Example: an IN of 10 Coins
            // for item shop of type store logs "#Analytics#[Resource -> +10 Coins in shop
            // (store)".
            var sign = resourceEvent.OperationType == ResourceEvent.EType.IN ? "+" : "-";
            var message = string.Format("#Analytics#[Resource -> {0}{1} {2} in {3} ({4})", sign,
                resourceEvent.ResourceAmount,
                resourceEvent.ResourceType, resourceEvent.ItemId, resourceEvent.ItemType);

            Debug.Log(message);
            return true;
        }

        private bool SendEvent(ErrorEvent errorEvent)
        {
            var message = string.Format("#Analytics#[Error -> {0}: {1}", errorEvent.Name, errorEvent.Message);

            // Error events go through LogError rather than Log, so they show as errors in the
            // console.
            Debug.LogError(message);
            return true;
        }

        /// <summary>
        /// Send a business event.
        /// <param name="businessEvent">Business event</param>
        /// </summary>
        private bool SendEvent(BusinessEvent businessEvent)
        {
            // Uses the preformatted PriceString rather than the numeric Price.
            var message = string.Format("#Analytics#[Business -> Purchased {0} ({1}) for {2} ",businessEvent.ItemId, businessEvent.ItemType, businessEvent.PriceString);

            Debug.Log(message);
            return true;
        }
    }
}
