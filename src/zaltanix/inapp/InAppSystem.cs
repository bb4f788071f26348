/*
 * Runs an in-app purchase. It builds a server call and lets NativeInAppSystem check the store
 * payment and send it. On success it sends a business analytics event and then stamps the call
 * with ResultGranted; on failure it stamps ResultFailed. In both cases onFinished receives the
 * call.
 */
using System;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using Zaltanix.Core.Analytics;
using Zenject;

namespace zaltanix.inapp
{
    public class InAppSystem
    {
        public const int ResultGranted = 1;
        public const int ResultFailed = 2;

        [Inject] private NativeInAppSystem _nativeInAppSystem;
        [Inject] private CallFactory _callFactory;
        [Inject] private IAnalyticsProvider _analyticsProvider;

        public void Purchase(InAppStaticModel inApp, string origin, Action<CallInApp> onFinished)
        {
            CallInApp call = _callFactory.Create<CallInApp>();
            call.inApp = inApp.id;
            _nativeInAppSystem.Purchase(inApp.id, call, granted =>
            {
                NativeInApp native;
                _nativeInAppSystem.nativeInApps.TryGetValue(inApp.sku, out native);
                // Falls back to the model's pseudoprice when the store gave no price for this sku,
                // for example before native in-apps are loaded.
                float price = native != null ? native.priceValue : (float)inApp.pseudoprice;
                _analyticsProvider.SendEvent(new BusinessEvent("inapp", inApp.id, price, native != null ? native.price : price.ToString(), "USD", granted.tid, "", origin));
                // The analytics event goes out before onFinished and its bool result is not
                // checked, so a failed send does not hold up the grant.
                Finish(granted, ResultGranted, onFinished);
            }, failed => Finish(failed, ResultFailed, onFinished));
        }

        private static void Finish(CallInApp call, int result, Action<CallInApp> onFinished)
        {
            call.result = result;
            onFinished(call);
        }
    }
}
