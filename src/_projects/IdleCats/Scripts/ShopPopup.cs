/*
 * Fills the shop's widgets each time the popup starts animating in. It requests the native in-app
 * data if it is not yet loaded, drops every in-app that some sale refers to, and orders the rest
 * by pseudoprice, lowest first. Widgets take in-apps in that order and close the popup after a
 * purchase. With 4 widgets and 3 in-apps, the fourth widget is hidden.
 */
using System.Linq;
using zaltanix.inapp;
using Zenject;

namespace zaltanix.idlecats
{
    public class ShopPopup : IdleCatsBasicPopup
    {
        public ShopWidget[] shopWidgets;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private NativeInAppSystem _nativeInAppSystem;

        public void OnInAnimationStart()
        {
            if (!_nativeInAppSystem.areNativeInAppsLoaded)
            {
                _nativeInAppSystem.LoadNativeInApps();
            }
            var saleInApps = _gameStaticModel.sales.Values.Select(sale => sale.in_app).ToList();
            var inApps = _gameStaticModel.inApps.Values.Where(inApp => !saleInApps.Contains(inApp.id)).OrderBy(inApp => inApp.pseudoprice).ToList();
            for (int i = 0; i < shopWidgets.Length; ++i)
            {
                ShopWidget shopWidget = shopWidgets[i];
                if (i < inApps.Count)
                {
                    shopWidget.SetInAppStaticModel(inApps[i]);
                    shopWidget.SetPurchaseCallback(Hide);
                    shopWidget.Show();
                }
                else
                {
                    shopWidget.Hide();
                }
            }
        }
    }
}
