/*
 * Contract for an analytics backend, plus an empty marker interface for the events it is sent.
 */
namespace Zaltanix.Core.Analytics
{
    public interface IAnalyticsProvider
    {
        void Initialize();
        void SetUserId(string userId);
        void SetCurrencyCode(string currencyCode);
        void Resume();
        bool SendEvent(IEvent analyticsEvent);
    }

    public interface IEvent
    {
    }
}
