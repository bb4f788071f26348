using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using zaltanix.idlecats;
using Zenject;

namespace IdleCats.Tests
{
    /// <summary>The game's start and idle loop in the main scene as the example builds it.</summary>
    [Collection("Scene")]
    public class GameTests
    {
        private static DiContainer Start(System.Action<DiContainer> beforeLogin = null)
        {
            var container = Example.Scene.Main().Container;
            if (beforeLogin != null) beforeLogin(container);
            var file = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "StreamingAssets", "static_data.json")));
            container.Resolve<GameStaticModel>().SetSections(new JObject(file.Properties().Select(p => new JProperty(p.Name, new JObject(new JProperty("crc", "c"), new JProperty("data", p.Value))))).ToString());
            Host.Frames(1);
            container.Resolve<GameController>().StartGame();
            return container;
        }

        private static void SetResearch(FarmModel farm, string id, int level)
        {
            farm.researches.First(r => r.templateId == id).level = level;
        }

        [Fact]
        public void IdleEconomyFillsTheCropAndSellsWhatTheVehiclesShip()
        {
            var c = Start();
            var model = c.Resolve<GameController>().model;
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            double money = model.currentMoney;
            Host.Frames(30 * 30);
            Assert.Equal(farm.maxPlants, farm.plants);
            Assert.Equal(FarmModel.eWarningMode.ENABLED, farm.cropWarningMode);
            Assert.Equal(farm.vehicleCapacity * farm.fruitValue / 60, model.moneyEarnings, 6);
            Assert.True(model.currentMoney > money + model.moneyEarnings * 10);
        }

        [Fact]
        public void MapShowsTheFarmAndItsCharactersAct()
        {
            var c = Start(container => container.Resolve<GameDynamicModel>("localplayer").premiumResearches["FRIEND_TOWNHALL"] = new ResearchDynamicModel { level = 1 });
            var map = c.Resolve<GameController>().mapController;
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            System.Func<Transform, string> shown = t => t.gameObject.activeInHierarchy ? string.Join(",", t.Cast<Transform>().Where(x => x.gameObject.activeSelf).Select(x => x.name)) : "hidden";
            Assert.Equal("ob_cultivo_carrot_1", shown(map.farms[0].crops[0].cropTransform));
            Assert.Equal("ob_cultivo_carrot_0", shown(map.farms[0].crops[1].cropTransform));
            Assert.Equal("ob_almacen,vehiculo_1", shown(map.farms[0].vehicleTransforms[0]));
            Assert.Equal("hidden", shown(map.farms[0].vehicleTransforms[1]));
            Assert.Equal("ob_laboratorio_carrot_1", shown(map.farms[0].laboratoryTransform));
            Assert.Equal("ob_laboratorio_tomato_0", shown(map.farms[1].laboratoryTransform));
            Assert.Equal("hidden", shown(map.farms[1].crops[0].cropTransform));
            Assert.Equal("ob_silo", shown(map.silos.siloTransforms[0]));
            Assert.Equal("hidden", shown(map.silos.siloTransforms[1]));

            var characters = c.Resolve<CharacterSystem>().characters;
            Assert.Equal(new[] { "MANAGER", "FARMER", "FARMER", "MAYOR" }, characters.Select(x => x.type.ToString()));
            Assert.Same(farm.mayor, characters[3]);
            Assert.All(characters, x => Assert.Same(farm, x.farmModel));
            var played = characters.Select(x => x.animator.statesPlayed.Count).ToArray();
            Host.Frames(30 * 20);
            Assert.All(characters, x => Assert.True(x.animator.statesPlayed.Count > played[characters.IndexOf(x)]));
        }

        [Fact]
        public void CropCapacityIsTheBuiltCropsCapacityWithTheResearch()
        {
            var c = Start();
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            farm.dynamicModel.cropLevels = new System.Collections.Generic.List<int> { 0, -1, 2 };
            SetResearch(farm, "CROP_CAPACITY", 2);
            c.Resolve<FarmSystem>().RefreshResearch(farm, ResearchStaticModel.eResearchType.CROP_CAPACITY);
            Assert.Equal((20 + 120) * 1.2, farm.maxPlants, 4);
        }

        [Fact]
        public void VehiclesShipUpToTheirCapacity()
        {
            var c = Start();
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            farm.dynamicModel.vehicleLevels.Add(1);
            SetResearch(farm, "VEHICLE_CAPACITY", 1);
            c.Resolve<FarmSystem>().RefreshVehicleCapacity(farm);
            Assert.Equal((10 + 25) * 1.1, farm.vehicleCapacity, 4);
            Assert.Equal(2, farm.GetNumVehicles());
            farm.dynamicModel.plants = 20;
            Assert.Equal(20 * farm.fruitValue / 60, c.Resolve<FarmSystem>().UpdateSystem(0), 6);
            Assert.Equal(FarmModel.eWarningMode.DISABLED, farm.vehicleWarningMode);
        }

        [Fact]
        public void FruitValueIsTheEvolvedFruitsWithItsMultipliers()
        {
            var c = Start();
            var game = c.Resolve<GameController>();
            var farms = c.Resolve<FarmSystem>();
            var farm = farms.GetModel(0);
            farm.dynamicModel.level = 1;
            farms.ResetFarm(farm);
            SetResearch(farm, "FRUIT_VALUE", 2);
            game.model.GetResearchByTemplateId("GOLDEN_CAT").level = 1;
            game.model.GetResearchByTemplateId("SCIENTIFIC").level = 2;
            farms.RefreshResearch(farm, ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT);
            farms.RefreshResearch(farm, ResearchStaticModel.eResearchType.FRUITS_MULT);
            Assert.Equal(4 * 1.2, farm.fruitValue, 4);
            farm.dynamicModel.plants = 5;
            farms.UpdateSystem(0);
            Assert.Equal(5 * 1.2, farm.dynamicModel.fruitsProduced, 4);
        }
    }
}
