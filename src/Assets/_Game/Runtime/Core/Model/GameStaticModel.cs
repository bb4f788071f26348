/*
 * Adds game-specific configuration tables to the generic static model. They cover farms, research,
 * research tiers, premium research, game config, drones, sale info, boosters, sales and sale
 * tiers, and each is a dictionary keyed by template id. JsonIgnore properties expose just the key
 * sets for callers that enumerate ids. The getters use TryGetValue, so an unknown id returns null
 * instead of throwing, although a null id still throws as it does for any Dictionary lookup.
 * GetFarmByTypeIndex is the only getter that does not look up by key; it scans the farms for a
 * matching type_index.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.core;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Rewards;
using Zaltanix.Utils.Condition;

namespace zaltanix.idlecats
{
public class GameStaticModel : GameStaticModel<InAppStaticModel, InGameStaticModel, resources.ResourceStaticModel, core.model.character.CharacterStaticModel, LevelingStaticModel, ItemStaticModel, buildings.BuildingStaticModel, InventoryStaticModel, ConfigurationStaticModel, GachaSpinStaticModel, BundleModel,
                                               ArenaStaticModel, QuestStaticModel, QuestGroupStaticModel>
    {
        /// <summary>
        /// Farms are keyed by template id. MapSystem also reaches them by type_index through
        /// GetFarmByTypeIndex, to pick the mesh for map slots the player has not built.
        /// </summary>
        public Dictionary<string, FarmStaticModel> farms = new Dictionary<string, FarmStaticModel>();
        public Dictionary<string, ResearchStaticModel> researches = new Dictionary<string, ResearchStaticModel>();
        public Dictionary<string, ResearchTierStaticModel> researchTiers = new Dictionary<string, ResearchTierStaticModel>();
        /// <summary>
        /// This uses the same element type as researches but is a separate table, read only through
        /// GetPremiumResearch and PremiumResearches.
        /// </summary>
        public Dictionary<string, ResearchStaticModel> premiumResearches = new Dictionary<string, ResearchStaticModel>();
        /// <summary>
        /// Only the entry under "default" is read by GetGameConfig; other keys in this table are
        /// not reached by any getter here.
        /// </summary>
        public Dictionary<string, GameConfigStaticModel> gameConfig = new Dictionary<string, GameConfigStaticModel>();
        public Dictionary<string, DroneStaticModel> drones = new Dictionary<string, DroneStaticModel>();
        public Dictionary<string, SaleInfoStaticModel> salesInfo = new Dictionary<string, SaleInfoStaticModel>();
        /// <summary>
        /// Booster keys here are strings, while GameModel keys booster end times by
        /// BoosterStaticModel.eBoosterId.
        /// </summary>
        public Dictionary<string, BoosterStaticModel> boosters = new Dictionary<string, BoosterStaticModel>();

        public Dictionary<string, SaleStaticModel> sales = new Dictionary<string, SaleStaticModel>();
        public Dictionary<string, SaleTierStaticModel> saleTiers = new Dictionary<string, SaleTierStaticModel>();

        //---------------------------------------
        // Non Serializable Fields

        [JsonIgnore] public IEnumerable<string> Farms { get { return farms.Keys; } }
        /// <summary>
        /// Each key property returns the dictionary's live KeyCollection rather than a copy, so it
        /// reflects entries added later; JsonIgnore keeps these properties from being written next
        /// to the dictionaries.
        /// </summary>
        [JsonIgnore] public IEnumerable<string> Researches { get { return researches.Keys; } }
        [JsonIgnore] public IEnumerable<string> ResearchTiers { get { return researchTiers.Keys; } }
        [JsonIgnore] public IEnumerable<string> PremiumResearches { get { return premiumResearches.Keys; } }
        [JsonIgnore] public IEnumerable<string> GameConfig { get { return gameConfig.Keys; } }
        [JsonIgnore] public IEnumerable<string> SalesInfo { get { return salesInfo.Keys; } }
        [JsonIgnore] public IEnumerable<string> Boosters { get { return boosters.Keys; } }

        [JsonIgnore] public IEnumerable<string> Sales { get { return sales.Keys; } }
        [JsonIgnore] public IEnumerable<string> SaleTiers { get { return saleTiers.Keys; } }

        //---------------------------------------
        // Public Methods

        public FarmStaticModel GetFarm(string templateId)
        {
            FarmStaticModel farmModel;
            // On a miss, TryGetValue leaves the out variable at its default, so the method returns
            // null.
            farms.TryGetValue(templateId, out farmModel);
            return farmModel;
        }

        public FarmStaticModel GetFarmByTypeIndex(int typeIndex)
        {
            // This returns the first farm in dictionary enumeration order whose type_index
            // matches, or null if none does; it is linear in the number of farms.
            foreach (var entry in farms)
            {
                FarmStaticModel farm = entry.Value;
                if (farm.type_index == typeIndex)
                    return farm;
            }

            return null;
        }

        public ResearchStaticModel GetResearch(string templateId)
        {
            ResearchStaticModel researchModel;
            researches.TryGetValue(templateId, out researchModel);
            return researchModel;
        }

        public ResearchTierStaticModel GetResearchTier(string templateId)
        {
            ResearchTierStaticModel researchTierModel;
            researchTiers.TryGetValue(templateId, out researchTierModel);
            return researchTierModel;
        }

        public ResearchStaticModel GetPremiumResearch(string templateId)
        {
            ResearchStaticModel researchModel;
            premiumResearches.TryGetValue(templateId, out researchModel);
            return researchModel;
        }

        public GameConfigStaticModel GetGameConfig()
        {
            GameConfigStaticModel gameConfigModel;
            // A null result here makes IdleCatsLocalNotificationGenerator return no notifications
            // at all.
            gameConfig.TryGetValue("default", out gameConfigModel);
            return gameConfigModel;
        }

        public DroneStaticModel GetDrone(string templateId)
        {
            DroneStaticModel droneModel;
            drones.TryGetValue(templateId, out droneModel);
            return droneModel;
        }

        public SaleInfoStaticModel GetSaleInfo(string templateId)
        {
            SaleInfoStaticModel saleInfoModel;
            salesInfo.TryGetValue(templateId, out saleInfoModel);
            return saleInfoModel;
        }
        
        /// <summary>
        /// Like the other getters, this returns null for an unknown id instead of throwing.
        /// </summary>
        public BoosterStaticModel GetBooster(string templateId)
        {
            BoosterStaticModel boosterModel;
            boosters.TryGetValue(templateId, out boosterModel);
            return boosterModel;
        }

        public SaleStaticModel GetSale(string templateId)
        {
            SaleStaticModel saleModel;
            sales.TryGetValue(templateId, out saleModel);
            return saleModel;
        }

        public SaleTierStaticModel GetSaleTier(string templateId)
        {
            SaleTierStaticModel saleTierModel;
            saleTiers.TryGetValue(templateId, out saleTierModel);
            return saleTierModel;
        }
    }
}
