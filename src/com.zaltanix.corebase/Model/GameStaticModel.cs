/*
 * Keeps the game's fixed definitions, such as in-app offers, in-game entries, resources,
 * characters, items, buildings, inventories, configurations, gacha spins, bundles, arenas and
 * quests, in public dictionaries keyed by id. SetSections and Clear find those dictionaries by
 * reflection over public fields, so adding a section means adding a public field of the matching
 * name. Id getters return the default when the id is absent, and the sku lookup scans all offers.
 * LocalUserId reads the injected local user, so it works only after injection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using zaltanix.corebase.user;
using zaltanix.resources;
using Zenject;

namespace zaltanix.corebase
{
    // Static data travels by section, each named after its field here or in the game's model, with the crc of its data:
    //   { "inApps": { "crc": "5d41402a", "data": { "test_inapp": { "sku": "...", "resource1": "gems", "amount1": 10 } } },
    //     "farms": { "crc": "...", "data": { ... } } }
    // The client sends Crcs ({ "inApps": "5d41402a", ... }) with its login and the server answers only the sections whose
    // crc differs; SetSections replaces each section received and keeps its crc.
    public class GameStaticModel<TInApp, TInGame, TResource, TCharacter, TLeveling, TItem, TBuilding, TInventory, TConfiguration, TGachaSpin, TBundle,
                                 TArena, TQuest, TQuestGroup> : IGameStaticModel
        where TInApp : InAppStaticModel where TInGame : InGameStaticModel where TResource : ResourceStaticModel
        where TItem : ItemStaticModel where TInventory : InventoryStaticModel where TCharacter : core.model.character.CharacterStaticModel
        where TBuilding : buildings.BuildingStaticModel
    {
        /// <summary>
        /// Section names in the data must match these public field names exactly, case included,
        /// and they must stay public fields, because SetSections and Clear find them with GetField
        /// and GetFields, which skip properties and private fields.
        /// </summary>
        public Dictionary<string, TInApp> inApps = new Dictionary<string, TInApp>();
        public Dictionary<string, TInGame> inGames = new Dictionary<string, TInGame>();
        public Dictionary<string, TResource> resources = new Dictionary<string, TResource>();
        public Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
        public Dictionary<string, TLeveling> levelings = new Dictionary<string, TLeveling>();
        public Dictionary<string, TItem> items = new Dictionary<string, TItem>();
        public Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
        public Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
        public Dictionary<string, TConfiguration> configurations = new Dictionary<string, TConfiguration>();
        public Dictionary<string, TGachaSpin> gachaSpins = new Dictionary<string, TGachaSpin>();
        public Dictionary<string, TBundle> bundles = new Dictionary<string, TBundle>();
        public Dictionary<string, TArena> arenas = new Dictionary<string, TArena>();
        public Dictionary<string, TQuest> quests = new Dictionary<string, TQuest>();
        public Dictionary<string, TQuestGroup> questGroups = new Dictionary<string, TQuestGroup>();

        /// <summary>
        /// Private, so the GetFields loop in Clear skips it and it is emptied separately.
        /// </summary>
        private Dictionary<string, string> _crcs = new Dictionary<string, string>();
        [Inject(Id = "localplayer")] private UserModel _localUser;

        //---------------------------------------
        // Non Serializable Fields

        [JsonIgnore] public string LocalUserId { get { return _localUser.Id; } }
        /// <summary>
        /// Hands out the live dictionary, not a copy, so a caller's change alters the recorded
        /// crcs.
        /// </summary>
        [JsonIgnore] public Dictionary<string, string> Crcs { get { return _crcs; } }
        [JsonIgnore] public IEnumerable<string> InApps { get { return inApps.Keys; } }
        [JsonIgnore] public IEnumerable<string> InGames { get { return inGames.Keys; } }
        [JsonIgnore] public IEnumerable<string> Resources { get { return resources.Keys; } }
        [JsonIgnore] public IEnumerable<string> Buildings { get { return buildings.Keys; } }

        //---------------------------------------
        // Public Methods

        public TInApp GetInApp(string id) { return inApps.GetValueOrDefault(id); }
        public TInGame GetInGame(string id) { return inGames.GetValueOrDefault(id); }
        public TResource GetResource(string id) { return resources.GetValueOrDefault(id); }
        public TCharacter GetCharacter(string id) { return characters.GetValueOrDefault(id); }
        public TItem GetItem(string id) { return items.GetValueOrDefault(id); }
        public TBuilding GetBuilding(string id) { return buildings.GetValueOrDefault(id); }
        public TInventory GetInventory(string id) { return inventories.GetValueOrDefault(id); }
        /// <summary>
        /// The configuration lives under the fixed key "default"; without that entry this returns
        /// the default.
        /// </summary>
        public TConfiguration GetConfiguration() { return configurations.GetValueOrDefault("default"); }
        public TQuest GetQuest(string id) { return quests.GetValueOrDefault(id); }
        public TQuestGroup GetQuestGroup(string id) { return questGroups.GetValueOrDefault(id); }

        public TInApp GetInAppBySku(string sku)
        {
            // Linear scan; if two offers share a sku, whichever the dictionary yields first wins,
            // and a null sku matches offers that have none.
            foreach (var inApp in inApps.Values)
            {
                if (inApp.sku == sku)
                    return inApp;
            }
            return null;
        }

        public void SetCrc(string section, string crc)
        {
            _crcs[section] = crc;
        }

        public void SetSections(string json)
        {
            // JObject.Parse throws on malformed JSON or when the root is not an object.
            SetSections(JObject.Parse(json));
        }

        public void SetSections(JObject sections)
        {
            foreach (var section in sections.Properties())
            {
                // Names with no matching public field are skipped, so a section this model does
                // not declare is ignored along with its crc.
                FieldInfo field = GetType().GetField(section.Name);
                if (field == null)
                    continue;
                // ToObject builds a new dictionary that replaces the field wholesale, so ids
                // absent from the section are gone afterwards; the crc is recorded only after this
                // succeeds, so a section that fails to deserialize keeps its old crc.
                field.SetValue(this, section.Value["data"].ToObject(field.FieldType));
                // A missing crc key is stored as null.
                SetCrc(section.Name, (string)section.Value["crc"]);
            }
        }

        public void Clear()
        {
            // Every public field holding an IDictionary is emptied in place, keeping the same
            // dictionary objects; other public fields are left as they are.
            foreach (FieldInfo field in GetType().GetFields())
            {
                var section = field.GetValue(this) as IDictionary;
                if (section != null)
                    section.Clear();
            }
            // Emptied too, so no crc remains for a section whose data was just cleared.
            _crcs.Clear();
        }

        //---------------------------------------
        // Interface Methods

        InAppStaticModel IGameStaticModel.GetInApp(string id) { return GetInApp(id); }
        /// <summary>
        /// Forward to the typed getters, returning the base types IGameStaticModel declares.
        /// </summary>
        InGameStaticModel IGameStaticModel.GetInGame(string id) { return GetInGame(id); }
        ResourceStaticModel IGameStaticModel.GetResource(string id) { return GetResource(id); }
        core.model.character.CharacterStaticModel IGameStaticModel.GetCharacter(string id) { return GetCharacter(id); }
        ItemStaticModel IGameStaticModel.GetItem(string id) { return GetItem(id); }
        InventoryStaticModel IGameStaticModel.GetInventory(string id) { return GetInventory(id); }
    }
}
