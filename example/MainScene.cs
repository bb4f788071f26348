/*
 * Builds the main game scene in code. It creates an event system, a push notification controller
 * and an object pool filled with character, vehicle and drone prefabs, then the map and game
 * controllers, then the main menu data. Prefabs are loaded from Resources and changed before use:
 * character and drone types and cached transforms are set, stat widgets are matched to the stat
 * enum, and the map is trimmed to FARMS farms of CROPS crops each. VEHICLE_LEVELS sets how many
 * vehicle prefabs are pooled.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using zaltanix.idlecats;
using zaltanix.input;
using zaltanix.localpushnotification;

namespace Example
{
    public static class MainScene
    {
        public const int FARMS = 3;
        public const int CROPS = 5;
        public const int VEHICLE_LEVELS = 8;

        public static void Build()
        {
            new GameObject("EventSystem").AddComponent<FilteredInputModule>();
            new GameObject("LocalPushNotificationController").AddComponent<LocalPushNotificationController>();
            var pool = new GameObject("GameObjectPool").AddComponent<GameObjectPool>();
            var characters = new[] { "Farmer1", "Farmer2", "Farmer3", "Farmer4", "Farmer5", "Manager", "Mayor", "Mechanic", "Scientist" };
            // The pool holds the nine character prefabs, then one vehicle prefab per level from
            // vehiculo_1 to vehiculo_8, then the black and gold drones, in that order.
            pool.prefabs = characters.Select(name => CharacterPrefab(name).gameObject)
                .Concat(Enumerable.Range(1, VEHICLE_LEVELS).Select(level => Resources.Load<VehicleController>("vehiculo_" + level).gameObject))
                .Concat(new[] { DronePrefab(DroneController.eType.BLACK), DronePrefab(DroneController.eType.GOLD) }).ToArray();

            // These results are discarded; only the loading itself takes place.
            Resources.Load<UIPooledParticle>("FX_UpgradeButton");
            foreach (var name in new[] { "FX_SpawnEpic", "FX_SpawnInfinity" }) Resources.Load<UIPooledParticle>(name);
            foreach (var name in new[] { "FlyingGemsWidget", "FlyingGoldWidget", "FlyingBoosterWidget" }) Resources.Load<FlyingResourceWidget>(name);
            var stats = Resources.Load<StatsPopup>("StatsPopup");
            var statNames = (StatWidget.Stat[])System.Enum.GetValues(typeof(StatWidget.Stat));
            // The widget array is cut to one widget per Stat value. Each widget's private _stat
            // field is then set by reflection, so widget i gets the i-th enum value.
            stats.statWidgets = stats.statWidgets.Take(statNames.Length).ToArray();
            for (int i = 0; i < statNames.Length; i++) typeof(StatWidget).GetField("_stat", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(stats.statWidgets[i], statNames[i]);
            var map = Object.Instantiate(Resources.Load<MapController>("MapController"));
            // Trimming is done on the instantiated copy, not on the loaded prefab.
            map.farms = map.farms.Take(FARMS).ToArray();
            foreach (var farm in map.farms) farm.crops = farm.crops.Take(CROPS).ToArray();
            // Each crop's transform holds the map prefab's 3 fixed children before the crop's model.
            foreach (var crop in map.farms.SelectMany(farm => farm.crops))
                for (int i = 0; i < 3; i++) new GameObject("crop_base_" + i).transform.SetParent(crop.cropTransform, false);
            // The game controller gets the trimmed map instance.
            var game = new GameObject("GameController").AddComponent<GameController>();
            game.mapController = map;
            MainMenuLayout.Build();
        }

        private static GameObject DronePrefab(DroneController.eType type)
        {
            // Resource names come from the enum value, as in Drone_BLACK. DroneSystem later asks
            // the pool for "Drone_" plus a drone id.
            var prefab = Resources.Load<DroneController>("Drone_" + type);
            prefab.type = type;
            prefab.cachedTransform = prefab.transform;
            return prefab.gameObject;
        }

        private static CharacterController CharacterPrefab(string name)
        {
            var prefab = Resources.Load<CharacterController>(name);
            // Farmer1 to Farmer5 all map to FARMER. Any other name, upper-cased, must match an
            // eType member, so Mechanic becomes MECHANIC.
            prefab.type = name.StartsWith("Farmer") ? CharacterController.eType.FARMER : (CharacterController.eType)System.Enum.Parse(typeof(CharacterController.eType), name.ToUpper());
            prefab.cachedTransform = prefab.transform;
            return prefab;
        }
    }
}
