/*
 * Extends the shared generic dynamic model with a dictionary of premium research state and a
 * statistics warehouse that is not serialized. The premiumResearches setter never reassigns
 * _premiumResearches. It passes the incoming value to _jsonSystem.PopulateDictionary with the
 * existing dictionary as the target, so code holding that reference keeps it across loads. Init
 * empties the warehouse, and RefreshWarehouses then registers one Statistic for each key in the
 * inherited _statistics that the warehouse lacks. Init followed by RefreshWarehouses therefore
 * rebuilds the warehouse from scratch, while RefreshWarehouses alone only adds keys that are
 * missing.
 */
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.core.model;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.buildings;
using zaltanix.coreserver.friends;
using Zaltanix.Experiments;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Zenject;

namespace zaltanix.idlecats
{
    public class GameDynamicModel : GameDynamicModel<PlayerDynamicModel, CharacterDynamicModel, ItemDynamicModel, BuildingDynamicModel,
                                                     InventoryDynamicModel, ProgressDynamicModel, QuestDynamicModel, QuestGroupDynamicModel, 
                                                     Zaltanix.Core.Game.Base.Model.Statistics.StatisticsDynamicModel, InBoxModel,
                                                     Zaltanix.Core.Game.Base.Model.Sales.SaleDynamicModel, Zaltanix.Core.Game.Base.Model.IncrementalSales.IncrementalSaleDynamicModel,
                                                     FriendModel, SuggestedFriendsModel>
    {
        /// <summary>
        /// Replace makes Json.NET build a fresh dictionary and hand it to the setter instead of
        /// filling the one the getter returns; Ignore skips JSON nulls, so a null leaves the
        /// current contents untouched.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, ResearchDynamicModel> premiumResearches { get { return _premiumResearches; } set { _jsonSystem.PopulateDictionary(_premiumResearches, value); } }
        protected Dictionary<string, ResearchDynamicModel> _premiumResearches = new Dictionary<string, ResearchDynamicModel>();

        /// <summary>
        /// This field is private and has no JsonProperty, so Json.NET does not write it; its
        /// contents are rebuilt from _statistics at runtime.
        /// </summary>
        private Zaltanix.Game.Warehouses.StatisticsWarehouse _statisticsWarehouse = new Zaltanix.Game.Warehouses.StatisticsWarehouse();

        //---------------------------------------
        // Non Serializable Fields

        [JsonIgnore] public Zaltanix.Game.Warehouses.StatisticsWarehouse statisticsWarehouse { get { return _statisticsWarehouse; } }

        //---------------------------------------
        // Factory

        public class Factory : Zenject.Factory<GameDynamicModel> { }

        //---------------------------------------
        // Public Methods

        public GameDynamicModel() : base()
        {

        }

        public void Init()
        {
            _statisticsWarehouse.Clear();
        }

        public void RefreshWarehouses()
        {
            InitStatistics();
        }

        protected void InitStatistics()
        {
            // The Find check stops a key from being registered twice, so statistics already in the
            // warehouse keep their state: with _statistics keys {a, b} and only a registered, just
            // b is added.
            foreach (var item in _statistics)
            {
                if (_statisticsWarehouse.Find(item.Key) == null)
                {
                    _statisticsWarehouse.Register(item.Key, new Zaltanix.Frameworks.Statistics.Statistic(item.Value));
                }

            }
        }

        public ItemDynamicModel GetItemByTemplateId(string templateId)
        {
            // This is a linear scan over the inherited items dictionary that returns the first
            // entry, in enumeration order, whose templateId matches, or null when none does.
            foreach(var entry in items)
            {
                var item = entry.Value;
                if (item.templateId == templateId)
                    return entry.Value;
            }
            return null;
        }
    }
}
