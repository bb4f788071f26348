using System.Linq;
using Zenject;

namespace zaltanix.idlecats
{
    /// <summary>The shop: a widget for each in-app that no sale sells, cheapest first; a purchase closes it.</summary>
    public class ShopPopup : IdleCatsBasicPopup
    {
        public ShopWidget[] shopWidgets;

        [Inject]
        private GameStaticModel _gameStaticModel;

        public void OnInAnimationStart()
        {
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
