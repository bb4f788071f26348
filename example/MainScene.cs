using System.Linq;
using UnityEngine;
using zaltanix.idlecats;
using zaltanix.input;
using zaltanix.localpushnotification;

namespace Example
{
    /// <summary>The main scene's objects as the editor lays them out: the map with its farms, the game controller,
    /// the input module and the pool with the characters' and vehicles' prefabs.</summary>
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
            pool.prefabs = characters.Select(name => CharacterPrefab(name).gameObject)
                .Concat(Enumerable.Range(1, VEHICLE_LEVELS).Select(level => Resources.Load<VehicleController>("vehiculo_" + level).gameObject)).ToArray();

            var map = Object.Instantiate(Resources.Load<MapController>("MapController"));
            map.farms = map.farms.Take(FARMS).ToArray();
            foreach (var farm in map.farms) farm.crops = farm.crops.Take(CROPS).ToArray();
            var game = new GameObject("GameController").AddComponent<GameController>();
            game.mapController = map;
        }

        private static CharacterController CharacterPrefab(string name)
        {
            var prefab = Resources.Load<CharacterController>(name);
            prefab.type = name.StartsWith("Farmer") ? CharacterController.eType.FARMER : (CharacterController.eType)System.Enum.Parse(typeof(CharacterController.eType), name.ToUpper());
            prefab.cachedTransform = prefab.transform;
            return prefab;
        }
    }
}
