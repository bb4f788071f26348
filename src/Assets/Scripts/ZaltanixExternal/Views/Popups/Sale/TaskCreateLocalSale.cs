/*
 * Keeps a locally created sale in PlayerPrefs and registers it with the game's models. SetNewSale
 * moves the stored sale index on to the tier's next sale, wrapping around, and stores the start
 * time as a timestamp. RegisterSale then builds the sale's dynamic model from the static sale,
 * puts it in the local player's sales and registers a Sale under its id.
 */
using System;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.injection;

namespace zaltanix.idlecats
{
    public static class TaskCreateLocalSale
    {
        public const string LOCAL_SALE_TIER = "CATS_SALE_TIER_2";
        private const string LAST_SALE_KEY = "localSaleIndex";
        private const string LAST_SALE_START_KEY = "localSaleStart";

        public static int lastSaleIndex
        {
            // Reads 0 when nothing has been stored.
            get { return PlayerPrefs.GetInt(LAST_SALE_KEY); }
        }

        public static void SetNewSale(SaleTierStaticModel saleTier, DateTime startTime)
        {
            // With 3 sales and no stored index, successive calls store 1, 2, 0, 1.
            PlayerPrefs.SetInt(LAST_SALE_KEY, (lastSaleIndex + 1) % saleTier.sales.Length);
            PlayerPrefs.SetInt(LAST_SALE_START_KEY, (int)startTime.ToTimestamp());
            RegisterSale(saleTier);
        }

        // The sale created last is offered again when the game starts.
        public static void RegisterSale(SaleTierStaticModel saleTier)
        {
            int start = PlayerPrefs.GetInt(LAST_SALE_START_KEY);
            // GetInt returns 0 for a missing key, so a start of 0 means no sale has been set and
            // nothing is registered.
            if (saleTier == null || start == 0)
            {
                return;
            }
            string id = saleTier.sales[lastSaleIndex];
            SaleStaticModel saleStaticModel = InjectionSystem.Zenject.Resolve<GameStaticModel>().GetSale(id);
            // The end time is the start plus the sale's duration, in the same units as the stored
            // timestamp.
            var data = new SaleDynamicModel { id = id, in_app = saleStaticModel.in_app, start_time = start, end_time = start + saleStaticModel.duration };
            var sale = new Sale();
            sale.Init(data);
            InjectionSystem.Zenject.Resolve<GameDynamicModel>("localplayer").sales[id] = data;
            InjectionSystem.Zenject.Resolve<IWarehouse<ISale>>().RegisterAndResolve(id, sale);
        }
    }
}
