/*
 * Drives the popups through Example.Commands text commands. Run takes "click <path> [method]
 * [args]" or "frames n", and Resolve turns a dotted path with indexers into the live object. Start
 * logs in through GameTests.Start, then replaces the money with the given amount. Farm and Get
 * cast the objects that Resolve returns, so a wrong path or type throws.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.idlecats;
using Zenject;
using static Example.Commands;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class ScreensTests
    {
        /// <summary>
        /// These three constants are Resolve paths: farm 0's model, the visible vehicle cells, and
        /// the visible research cells.
        /// </summary>
        private const string FARM = "GameController.farmSystem.modelManager.models[0]";
        private const string VEHICLES = "ShippingDepotPopup.vehiclesScroller.enhancedScroller.activeCellViews";
        private const string CELLS = "ResearchPopup.researchesScroller.enhancedScroller.activeCellViews";

        private static GameModel Start(double money)
        {
            GameModel model = GameTests.Start().Resolve<GameController>().model;
            model.currentMoney = money;
            return model;
        }

        private static FarmModel Farm(int index)
        {
            return (FarmModel)Resolve("GameController.farmSystem.modelManager.models[" + index + "]");
        }

        private static T Get<T>(string path)
        {
            return (T)Resolve(path);
        }

        [Fact]
        public void EvolutionPopupDiscoversAndEvolvesWhenPaidAndShowsThePriceWhenNot()
        {
            GameModel model = Start(100);
            FarmModel farm = Farm(0);
            Run("click EvolutionPopup SetFarmModel " + FARM);
            Run("click EvolutionPopup Show");
            var popup = Get<EvolutionPopup>("EvolutionPopup");
            // With 100 money against a price of "500", the disabled button shows the price and a
            // click spends nothing.
            Assert.True(popup.disabledEvolveButton.gameObject.activeSelf);
            Assert.Equal("500", popup.disabledEvolveButton.label.text);
            Run("click EvolutionPopup OnEvolveButtonClick");
            Assert.Equal(100, model.currentMoney);

            // After one frame with 3000, the first click only discovers fruit level 1 and shows
            // the next price, "2.5 K".
            model.currentMoney = 3000;
            Run("frames 1");
            Run("click EvolutionPopup OnEvolveButtonClick");
            Assert.Equal(1, farm.fruitLevelDiscovered);
            Assert.Equal("FRUIT_0_1", popup.fruitNameLabel.text);
            Assert.Equal("2.5 K", popup.evolveButton.label.text);
            // The arrow to the next fruit shows the name for a fruit not yet discovered.
            Run("click EvolutionPopup OnRightArrowButtonClick");
            Assert.Equal("UI_EVOLUTION_POPUP_NOT_DISCOVERED_FRUIT_NAME", popup.fruitNameLabel.text);
            Run("click EvolutionPopup OnLeftArrowButtonClick");

            // A vehicle level is added before evolving. Evolving must then bring vehicleLevels
            // back to a single 0, raise the farm to level 1, save it and show the loading screen.
            farm.dynamicModel.vehicleLevels.Add(0);
            Run("click EvolutionPopup OnEvolveButtonClick");
            Assert.True(model.currentMoney < 1);
            Assert.Equal(1, farm.dynamicModel.level);
            Assert.Equal(new[] { 0 }, farm.dynamicModel.vehicleLevels);
            Assert.Equal(1, Get<SaveSystem>("GameController._saveSystem").Load().farms[0].level);
            Assert.Equal("FRUIT_0_1", Get<EvolutionLoadingScreen>("EvolutionLoadingScreen").fruitNameLabel.text);
            Assert.True(Get<EvolutionLoadingScreen>("EvolutionLoadingScreen").isVisible);
        }

        [Fact]
        public void ShippingDepotBuysAndUpgradesVehiclesAndHoldingRepeatsTheUpgrade()
        {
            GameModel model = Start(1150);
            FarmModel farm = Farm(0);
            Run("click ShippingDepotPopup SetFarmModel " + FARM);
            Run("click ShippingDepotPopup Show");
            // Buying the second vehicle takes 1150 to 1100 and gives levels [0, 0], capacity 20
            // and the title "2/3".
            Run("click " + VEHICLES + "[1] OnUpgradeButtonClick");
            Assert.Equal(1100, model.currentMoney);
            Assert.Equal(new[] { 0, 0 }, farm.dynamicModel.vehicleLevels);
            Assert.Equal(20, farm.vehicleCapacity);
            Assert.Equal("UI_SHIPPING_DEPOT_POPUP_TITLE 2/3", Get<TMPro.TextMeshProUGUI>("ShippingDepotPopup.title").text);
            Assert.Contains(Get<Transform>("GameController.mapController.farms[0].vehicleTransforms[1]").Cast<Transform>(), t => t.name == "vehiculo_1");

            var cell = Get<VehicleCellView>(VEHICLES + "[0]");
            // Holding the first vehicle's button for 30 frames upgrades it again and again to
            // level 2. This spends all but at most 1 of the money and raises capacity to 70.
            cell.OnButtonPointerDown();
            Run("frames 30");
            cell.OnButtonPointerUp();
            Assert.Equal(new[] { 2, 0 }, farm.dynamicModel.vehicleLevels);
            Assert.InRange(model.currentMoney, 0, 1);
            Assert.Equal(70, farm.vehicleCapacity);
            Assert.Contains(Get<Transform>("GameController.mapController.farms[0].vehicleTransforms[0]").Cast<Transform>(), t => t.gameObject.activeSelf && t.name == "vehiculo_3");
        }

        [Fact]
        public void CropPopupBuysAndUpgradesCropsAndRefusesOneItCannotAfford()
        {
            GameModel model = Start(100);
            FarmModel farm = Farm(0);
            Run("click CropPopup SetFarmModel " + FARM);
            Run("click CropPopup Show");
            // Buying the second crop takes 100 to 50 and adds a second farmer. The crop's level-1
            // mesh shows and the capacity label reads "40".
            Run("click CropPopup.cropWidgets[1] OnUpgradeButtonClick");
            Assert.Equal(50, model.currentMoney);
            Assert.Equal(new[] { 0, 0 }, farm.dynamicModel.cropLevels);
            Assert.Equal(2, farm.farmers.Count);
            Assert.Contains(Get<Transform>("GameController.mapController.farms[0].crops[1].cropTransform").Cast<Transform>(), t => t.gameObject.activeSelf && t.name == "ob_cultivo_carrot_1");
            Assert.Equal("40", Get<TMPro.TextMeshProUGUI>("CropPopup.maxCapacityLabel").text);

            Run("click CropPopup.cropWidgets[0] OnUpgradeButtonClick");
            Assert.Equal(30, model.currentMoney);
            Assert.Equal(new[] { 1, 0 }, farm.dynamicModel.cropLevels);
            // Skip(3).Single() needs exactly one child after the first three, and it must be the
            // level-2 mesh.
            Assert.Equal("ob_cultivo_carrot_2", Get<Transform>("GameController.mapController.farms[0].crops[0].cropTransform").Cast<Transform>().Skip(3).Single().name);
            Assert.Equal("70", Get<TMPro.TextMeshProUGUI>("CropPopup.maxCapacityLabel").text);

            Run("frames 1");
            // With about 30 money left, the third widget's upgrade button is hidden. Clicking it
            // anyway adds no crop, and the money only grows past 30 from earnings.
            Assert.False(Get<CropWidget>("CropPopup.cropWidgets[2]").upgradeButton.gameObject.activeSelf);
            Run("click CropPopup.cropWidgets[2] OnUpgradeButtonClick");
            Assert.Equal(2, farm.dynamicModel.cropLevels.Count);
            Assert.True(model.currentMoney > 30 && model.currentMoney < 31);
        }

        [Fact]
        public void ResearchPopupBuysResearchesInTheModeChosenAndUnlocksTiers()
        {
            GameModel model = Start(1000);
            FarmModel farm = Farm(0);
            Run("click ResearchPopup Show");
            // Tab 0 buys one research level per click, and tab 1 is the "x10" mode used further
            // down.
            Run("click ResearchPopup.modeTabButtons[0]");
            var cells = Enumerable.Range(0, 6).Select(i => Resolve(CELLS + "[" + i + "]")).ToArray();
            var crop = cells.OfType<ResearchCellView>().First(c => c.researchModel.templateId == "CROP_CAPACITY");
            var plants = cells.OfType<ResearchCellView>().First(c => c.researchModel.templateId == "PLANTS_PER_MIN");
            // The third visible cell is a tier cell, and its required-research widget is on while
            // the tier is locked.
            var tier = (ResearchTierCellView)cells[2];
            Assert.True(plants.lockedObject.activeSelf);
            Assert.True(tier.researchRequiredWidget.activeSelf);

            // One CROP_CAPACITY level costs 10, so 1000 becomes 990, and maxPlants becomes 22.
            crop.OnUpgradeButtonClick();
            Assert.Equal(990, model.currentMoney, 6);
            Assert.Equal(1, farm.dynamicModel.researchLevels["CROP_CAPACITY"]);
            Assert.Equal(22, farm.maxPlants, 4);
            // PLANTS_PER_MIN is locked, so a click leaves it at level 0.
            plants.OnUpgradeButtonClick();
            Assert.Equal(0, plants.researchModel.level);

            Run("click ResearchPopup.modeTabButtons[1]");
            Assert.Equal("x10", crop.levelsToBuyLabel.text);
            crop.OnUpgradeButtonClick();
            Run("frames 1");
            Assert.Equal(11, crop.researchModel.level);
            // Ten levels from 1 to 10 are expected to cost the sum of 10 times 1.15 to the power
            // of each level, the first term being 11.5. This is checked to whole units.
            Assert.Equal(990 - Enumerable.Range(1, 10).Sum(l => 10 * System.Math.Pow(1.15, l)), model.currentMoney, 0);
            // Reaching level 11 unlocks PLANTS_PER_MIN and hides the tier requirement.
            Assert.False(plants.lockedObject.activeSelf);
            Assert.False(tier.researchRequiredWidget.activeSelf);
        }

        [Fact]
        public void TabButtonsSwitchThePopupsToAnotherFarm()
        {
            Start(0);
            var farms = Get<FarmSystem>("GameController.farmSystem");
            // With the tomato farm added there are two farms. The popup for farm 0 then shows a
            // single other-farm tab, and its second tab stays hidden.
            FarmModel tomato = farms.AddFarm(Get<GameStaticModel>("GameController._gameStaticModel").GetFarm("FARM_TOMATO"), null);
            Run("click CropPopup SetFarmModel " + FARM);
            Run("click CropPopup Show");
            Assert.False(Get<TabButton>("CropPopup.smallTabButtons[1]").gameObject.activeSelf);
            // Clicking that tab switches the popup to the tomato farm, and the tab then points
            // back at farm 0.
            Run("click CropPopup.smallTabButtons[0]");
            Assert.Same(tomato, Get<CropPopup>("CropPopup").farmModel);
            Assert.Same(Farm(0), Get<TabButton>("CropPopup.smallTabButtons[0]").farmModel);

            Run("click ResearchPopup Show");
            Run("click ResearchPopup.smallTabButtons[0]");
            Assert.Same(tomato, Get<ResearchCellView>(CELLS + "[0]").farmModel);

            Run("click ShippingDepotPopup SetFarmModel " + FARM);
            Run("click ShippingDepotPopup Show");
            Run("click ShippingDepotPopup.smallTabButtons[0]");
            Assert.Same(tomato, Get<ShippingDepotPopup>("ShippingDepotPopup").farmModel);

            Run("click EvolutionPopup SetFarmModel " + FARM);
            Run("click EvolutionPopup Show");
            Run("click EvolutionPopup.smallTabButtons[0]");
            // The evolution price shown for the tomato farm must be "10 K".
            Assert.Equal("10 K", Get<EvolutionPopup>("EvolutionPopup").disabledEvolveButton.label.text);
        }

        [Fact]
        public void StatsPopupShowsEachStat()
        {
            GameModel model = Start(0);
            model.dronesCaught = 3;
            model.prestigeDoneCount = 2;
            model.AddMoney(2500);
            Run("click StatsPopup Show");
            // Seven stat widgets are read in order. The 2500 added through AddMoney must show as
            // "2.5 K" in the sixth, the 3 drones in the fifth and the 2 prestiges in the seventh.
            var values = Enumerable.Range(0, 7).Select(i => Get<TMPro.TextMeshProUGUI>("StatsPopup.statWidgets[" + i + "]._valueLabel").text);
            Assert.Equal(new[] { "1 ", "10 /min", "60 /min", "0 ", "3", "2.5 K", "2" }, values);
        }
    }
}
