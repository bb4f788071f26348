/*
 * Fans calls out to injected analytics providers in a fixed order, editor log first; which of them
 * receive a call is read from the settings' flags at that call.
 */
using System.Collections.Generic;
using zaltanix.idlecats.Analytics;
using Zenject;

namespace Zaltanix.Core.Analytics
{
    // Hands each call on to the providers that the settings enable.
    public class AnalyticsController : IAnalyticsProvider
    {
        [Inject] private AnalyticsSettings _settings;
        [Inject] private EditorAnalyticsProvider _editorProvider;
        [Inject] private GameAnalyticsProvider _gameAnalyticsProvider;
        [Inject] private FacebookAnalyticsProvider _facebookProvider;
        [Inject] private FabricnalyticsProvider _fabricProvider;
        [Inject] private AppsFlyerAnalyticsProvider _appsFlyerProvider;

        /// <summary>
        /// An iterator, so the flags are checked again on every enumeration and a change in
        /// settings applies to the next call.
        /// </summary>
        private IEnumerable<IAnalyticsProvider> Providers
        {
            get
            {
                if (_settings.useEditorLog) yield return _editorProvider;
                if (_settings.useGameAnalytics) yield return _gameAnalyticsProvider;
                if (_settings.useFacebook) yield return _facebookProvider;
                if (_settings.useFabric) yield return _fabricProvider;
                if (_settings.useAppsFlyer) yield return _appsFlyerProvider;
            }
        }

        public void Initialize()
        {
            // With no flag set, this and the other calls do nothing.
            foreach (var provider in Providers) provider.Initialize();
        }

        public void SetUserId(string userId)
        {
            foreach (var provider in Providers) provider.SetUserId(userId);
        }

        public void SetCurrencyCode(string currencyCode)
        {
            foreach (var provider in Providers) provider.SetCurrencyCode(currencyCode);
        }

        public void Resume()
        {
            foreach (var provider in Providers) provider.Resume();
        }

        // True when at least one provider took the event.
        public bool SendEvent(IEvent analyticsEvent)
        {
            bool sent = false;
            // |= always calls the provider, unlike ||, so every enabled provider gets the event
            // even after one has returned true; with none enabled this is false.
            foreach (var provider in Providers) sent |= provider.SendEvent(analyticsEvent);
            return sent;
        }
    }
}
