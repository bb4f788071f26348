/*
 * Buys a sale for the local player. It looks the sale up in the player's dynamic model and passes
 * the sale's in-app to NativeInAppSystem, which sends the purchase call once the store reports it
 * paid. Failures come back as the call with its errorCode set.
 */
using System;
using zaltanix.coreserver.calls;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Game;
using Zenject;

namespace zaltanix.inapp
{
    public class SalesSystem
    {
        [Inject] private NativeInAppSystem _nativeInAppSystem;
        [Inject] private CallFactory _callFactory;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

        public void Purchase(string saleId, Action<CallPurchaseSale> onSuccess, Action onError)
        {
            // Overload for callers that don't need the failed call, which is dropped.
            Purchase(saleId, onSuccess, call => onError());
        }

        public void Purchase(string saleId, Action<CallPurchaseSale> onSuccess, Action<CallPurchaseSale> onError)
        {
            CallPurchaseSale call = _callFactory.Create<CallPurchaseSale>();
            call.sale = saleId;
            SaleDynamicModel sale = _gameDynamicModel.GetSale(saleId);
            if (sale == null)
            {
                call.errorCode = ErrorCodes.NotFound;
                onError(call);
                return;
            }
            _nativeInAppSystem.Purchase(sale.in_app, call, onSuccess, onError);
        }
    }
}
