/*
 * Holds a player's changing game state, one dictionary per kind keyed by id, for characters,
 * items, buildings, inventories, progress, quests, quest groups, statistics, inbox, sales,
 * incremental sales and friends, with the player and suggested friends kept as single values. Each
 * dictionary setter goes through the injected JSON system's PopulateDictionary rather than
 * assigning its backing field. Lookups by id return null when the id is absent, and lookups by
 * template id scan the values and take the first match. The explicit interface members expose the
 * same lookups with base model types.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Base.Model.Progress;
using zaltanix.buildings;
using zaltanix.json;
using Zenject;

namespace zaltanix.corebase
{
    // A player's state as the calls' dynamicData fills it: each dictionary keeps its models and populates them in place.
    public class GameDynamicModel<TPlayer, TCharacter, TItem, TBuilding, TInventory, TProgress, TQuest, TQuestGroup, TStatistics, TInBox,
                                  TSale, TIncrementalSale, TFriend, TSuggestedFriends> : IGameDynamicModel
        where TCharacter : core.model.character.CharacterDynamicModel where TItem : ItemDynamicModel where TBuilding : BuildingDynamicModel where TInventory : InventoryDynamicModel
        where TProgress : ProgressDynamicModel where TSale : class
    {
        /// <summary>
        /// Must be injected before any JSON setter runs, since every dictionary setter below calls
        /// it.
        /// </summary>
        [Inject] protected IJsonSystem _jsonSystem;

        public TPlayer player;
        public TSuggestedFriends suggestedFriends;

        /// <summary>
        /// Ignore skips the setter when the JSON value is null, so a partial update leaves that
        /// dictionary alone; Replace makes Json.NET build a fresh dictionary and pass it to the
        /// setter, instead of filling the getter's one directly, so the merge always runs.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TCharacter> characters { get { return _characters; } set { _jsonSystem.PopulateDictionary(_characters, value); } }
        /// <summary>
        /// Never reassigned: the setter adds or updates entries by id but never drops one, so
        /// models held elsewhere stay the live ones.
        /// </summary>
        protected Dictionary<string, TCharacter> _characters = new Dictionary<string, TCharacter>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TItem> items { get { return _items; } set { _jsonSystem.PopulateDictionary(_items, value); } }
        protected Dictionary<string, TItem> _items = new Dictionary<string, TItem>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TBuilding> buildings { get { return _buildings; } set { _jsonSystem.PopulateDictionary(_buildings, value); } }
        protected Dictionary<string, TBuilding> _buildings = new Dictionary<string, TBuilding>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TInventory> inventories { get { return _inventories; } set { _jsonSystem.PopulateDictionary(_inventories, value); } }
        protected Dictionary<string, TInventory> _inventories = new Dictionary<string, TInventory>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TProgress> progress { get { return _progress; } set { _jsonSystem.PopulateDictionary(_progress, value); } }
        protected Dictionary<string, TProgress> _progress = new Dictionary<string, TProgress>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TQuest> quests { get { return _quests; } set { _jsonSystem.PopulateDictionary(_quests, value); } }
        protected Dictionary<string, TQuest> _quests = new Dictionary<string, TQuest>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TQuestGroup> questGroups { get { return _questGroups; } set { _jsonSystem.PopulateDictionary(_questGroups, value); } }
        protected Dictionary<string, TQuestGroup> _questGroups = new Dictionary<string, TQuestGroup>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TStatistics> statistics { get { return _statistics; } set { _jsonSystem.PopulateDictionary(_statistics, value); } }
        protected Dictionary<string, TStatistics> _statistics = new Dictionary<string, TStatistics>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TInBox> inbox { get { return _inbox; } set { _jsonSystem.PopulateDictionary(_inbox, value); } }
        protected Dictionary<string, TInBox> _inbox = new Dictionary<string, TInBox>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TSale> sales { get { return _sales; } set { _jsonSystem.PopulateDictionary(_sales, value); } }
        protected Dictionary<string, TSale> _sales = new Dictionary<string, TSale>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TIncrementalSale> incrementalSales { get { return _incrementalSales; } set { _jsonSystem.PopulateDictionary(_incrementalSales, value); } }
        protected Dictionary<string, TIncrementalSale> _incrementalSales = new Dictionary<string, TIncrementalSale>();

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TFriend> friends { get { return _friends; } set { _jsonSystem.PopulateDictionary(_friends, value); } }
        protected Dictionary<string, TFriend> _friends = new Dictionary<string, TFriend>();

        //---------------------------------------
        // Non Serializable Fields

        [JsonIgnore] public IEnumerable<string> Characters { get { return _characters.Keys; } }
        /// <summary>
        /// Live views of the keys; enumerating one while a setter or RemoveSale changes that
        /// dictionary throws.
        /// </summary>
        [JsonIgnore] public IEnumerable<string> Items { get { return _items.Keys; } }
        [JsonIgnore] public IEnumerable<string> Inventories { get { return _inventories.Keys; } }
        [JsonIgnore] public IEnumerable<string> Sales { get { return _sales.Keys; } }

        //---------------------------------------
        // Public Methods

        public TCharacter GetCharacter(string id) { return _characters.GetValueOrDefault(id); }
        /// <summary>
        /// These return the default, null for these class-constrained models, when the id is
        /// absent.
        /// </summary>
        public TItem GetItem(string id) { return _items.GetValueOrDefault(id); }
        public TInventory GetInventory(string id) { return _inventories.GetValueOrDefault(id); }
        public TBuilding GetBuilding(string id) { return _buildings.GetValueOrDefault(id); }
        public TSale GetSale(string id) { return _sales.GetValueOrDefault(id); }

        public TInventory GetInventoryByTemplateId(string templateId)
        {
            // Scans every inventory and returns the first whose template matches; with several
            // inventories of one template, which one is found depends on dictionary order, not on
            // id.
            return FindByTemplateId(_inventories, inventory => inventory.templateId, templateId);
        }

        public TProgress GetProgressByTemplateId(string templateId)
        {
            // Same scan over the progress entries; null when none has the template.
            return FindByTemplateId(_progress, progress => progress.templateId, templateId);
        }

        public void RemoveSale(string id)
        {
            // The one method here that drops an entry; an absent id is ignored.
            _sales.Remove(id);
        }

        //---------------------------------------
        // Private Methods

        private static T FindByTemplateId<T>(Dictionary<string, T> models, Func<T, string> templateOf, string templateId) where T : class
        {
            // Linear in the number of models.
            foreach (T model in models.Values)
            {
                // String == compares ordinally, so case matters, and a null templateId matches
                // models whose template is null.
                if (templateOf(model) == templateId)
                    return model;
            }
            return null;
        }

        /// <summary>
        /// Explicit implementations forward to the typed getters, returning the base types
        /// IGameDynamicModel declares; its key-enumerating members are met implicitly by the public
        /// properties above.
        /// </summary>
        core.model.character.CharacterDynamicModel IGameDynamicModel.GetCharacter(string id) { return GetCharacter(id); }
        ItemDynamicModel IGameDynamicModel.GetItem(string id) { return GetItem(id); }
        InventoryDynamicModel IGameDynamicModel.GetInventory(string id) { return GetInventory(id); }
        InventoryDynamicModel IGameDynamicModel.GetInventoryByTemplateId(string templateId) { return GetInventoryByTemplateId(templateId); }
        BuildingDynamicModel IGameDynamicModel.GetBuilding(string id) { return GetBuilding(id); }
        ProgressDynamicModel IGameDynamicModel.GetProgressByTemplateId(string templateId) { return GetProgressByTemplateId(templateId); }
    }
}
