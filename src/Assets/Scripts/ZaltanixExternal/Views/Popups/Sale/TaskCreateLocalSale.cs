using System;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.injection;

namespace zaltanix.idlecats
{
    /// <summary>The local sale: the sales of a tier offered one after another, the next one created when one is bought.</summary>
    public static class TaskCreateLocalSale
    {
        private const string LAST_SALE_KEY = "localSaleIndex";

        public static int lastSaleIndex
        {
            get { return PlayerPrefs.GetInt(LAST_SALE_KEY); }
        }

        /// <summary>Offers the tier's next sale from the start time, for its duration.</summary>
        public static void SetNewSale(SaleTierStaticModel saleTier, DateTime startTime)
        {
            PlayerPrefs.SetInt(LAST_SALE_KEY, (lastSaleIndex + 1) % saleTier.sales.Length);
            string id = saleTier.sales[lastSaleIndex];
            SaleStaticModel saleStaticModel = InjectionSystem.Zenject.Resolve<GameStaticModel>().GetSale(id);
            int start = (int)startTime.ToTimestamp();
            var data = new SaleDynamicModel { id = id, in_app = saleStaticModel.in_app, start_time = start, end_time = start + saleStaticModel.duration };
            var sale = new Sale();
            sale.Init(data);
            InjectionSystem.Zenject.Resolve<GameDynamicModel>("localplayer").sales[id] = data;
            InjectionSystem.Zenject.Resolve<IWarehouse<ISale>>().RegisterAndResolve(id, sale);
        }
    }
}
