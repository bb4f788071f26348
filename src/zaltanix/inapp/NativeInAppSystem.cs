/*
 * Wraps the store for in-app purchases. LoadNativeInApps asks the store for a price for each
 * in-app sku in the static model and caches only the priced ones, keyed by sku. Purchase sends a
 * server call only after the store reports a paid purchase.
 */
using System;
using System.Collections.Generic;
using GameServer;
using zaltanix.coreserver.calls;
using Zaltanix.Game;
using Zenject;

namespace zaltanix.inapp
{
    public class NativeInApp
    {
        public string sku;
        public string price;
        public float priceValue;
        public string currencySymbol;
    }

    public class NativeInAppSystem
    {
        [Inject] private GameStaticModel _gameStaticModel;

        public bool areNativeInAppsLoaded { get; private set; }
        public readonly Dictionary<string, NativeInApp> nativeInApps = new Dictionary<string, NativeInApp>();

        public void LoadNativeInApps()
        {
            foreach (string id in _gameStaticModel.InApps)
            {
                string sku = _gameStaticModel.GetInApp(id).sku;
                float? price = Store.Price(sku);
                // A sku with no store price stays out of the map, so lookups by sku can miss. A
                // price of 2 is stored as the display string "$2".
                if (price != null)
                    nativeInApps[sku] = new NativeInApp { sku = sku, price = "$" + price.Value, priceValue = price.Value, currencySymbol = "$" };
            }
            // Set even when no sku got a price.
            areNativeInAppsLoaded = true;
        }

        public void Purchase<T>(string inApp, T call, Action<T> onSuccess, Action<T> onError) where T : WebCall<T>
        {
            // Without a paid purchase the call fails locally with InAppNotPaid and is never sent.
            if (Store.PaidPurchase(inApp) == null)
            {
                call.errorCode = ErrorCodes.InAppNotPaid;
                onError(call);
                return;
            }
            call.Call(onSuccess, onError);
        }
    }
}
