using System;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.injection;

namespace zaltanix.idlecats
{
    public static class TaskCreateLocalSale
    {
        private const string LAST_SALE_KEY = "localSaleIndex";

        public static int lastSaleIndex
        {
            get { return PlayerPrefs.GetInt(LAST_SALE_KEY); }
        }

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
