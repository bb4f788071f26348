/*
 * Plays the whole game scene through login, play and restart, and checks what the models, map
 * transforms, menus and the GameServer player list show. Start builds the main scene and hands the
 * container to an optional callback. It then waits up to the limit of 10 for GameController to
 * become enabled. Restart waits in the same way on the container of the scene that RestartManager
 * reloads. Each fact moves time forward with Host.Frames or Host.Pause. Tests marked with the
 * "Scene" collection run one at a time, because xunit runs the tests of one collection in series.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.idlecats;
using Zenject;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class GameTests
    {
        /// <summary>
        /// The callback runs before the wait on GameController.isEnabled. Tests use it to seed the
        /// "localplayer" model, for example with premium researches or quest groups. If RunUntil
        /// returns false within the limit, Assert.True fails the test.
        /// </summary>
        internal static DiContainer Start(System.Action<DiContainer> beforeLogin = null)
        {
            var container = Example.Scene.BuildMain().Container;
            if (beforeLogin != null) beforeLogin(container);
            Assert.True(Host.RunUntil(() => container.Resolve<GameController>().isEnabled, 10));
            return container;
        }

        /// <summary>
        /// First throws when the farm has no research with this templateId. Only the level is
        /// written, so callers must then call a FarmSystem refresh for derived values such as
        /// maxPlants or vehicleCapacity to change.
        /// </summary>
        private static void SetResearch(FarmModel farm, string id, int level)
        {
            farm.researches.First(r => r.templateId == id).level = level;
        }

        [Fact]
        public void StartLogsInAsANewPlayerAndBuildsTheStartingFarm()
        {
            // The count is read before Start, so the assertion below shows that a fresh login adds
            // exactly one player.
            int players = GameServer.Server.Players.Count;
            var c = Start();
            Assert.Equal(players + 1, GameServer.Server.Players.Count);
            // The id saved under "id_user" in PlayerPrefs must be the id of the newest server
            // player.
            Assert.Equal(GameServer.Server.Players.Last().id_user, PlayerPrefs.GetString("id_user"));
            // The range allows money to go a little above 10 by the time login has finished.
            Assert.InRange(c.Resolve<GameController>().model.currentMoney, 10, 10.1);
            // Single throws unless the farm system holds exactly one model.
            Assert.Equal("FARM_CARROT", c.Resolve<FarmSystem>().modelManager.models.Single().dynamicModel.templateId);
        }

        [Fact]
        public void AFailedLoginIsToldAndTriedAgainOnAccepting()
        {
            // The scene is built without Start, so the server address can be changed before the
            // login attempt gets its answer.
            var c = Example.Scene.BuildMain().Container;
            var settings = c.Resolve<zaltanix.corebase.GameSettings>();
            string url = settings.SERVER_URL;
            // Login is pointed at a local port with no server, so the first attempt fails and the
            // failure popup opens.
            settings.SERVER_URL = "http://127.0.0.1:1/";
            var popup = c.Resolve<zaltanix.ui.MenuProvider>().GetMenuNow<LoginFailPopup>("LoginFailPopup");
            Assert.True(Host.RunUntil(() => popup.isVisible, 10));
            Assert.Same(popup, c.Resolve<zaltanix.ui.MenuController>().topMenu);
            // The real address is restored before accepting, so the retry started by
            // OnAcceptButtonClick can succeed and enable GameController.
            settings.SERVER_URL = url;
            popup.OnAcceptButtonClick();
            Assert.True(Host.RunUntil(() => c.Resolve<GameController>().isEnabled, 10));
        }

        [Fact]
        public void IdleEconomyFillsTheCropAndSellsWhatTheVehiclesShip()
        {
            var c = Start();
            var model = c.Resolve<GameController>().model;
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            double money = model.currentMoney;
            // 900 frames give the crop time to reach maxPlants and the vehicles time to ship.
            Host.Frames(30 * 30);
            Assert.Equal(farm.maxPlants, farm.plants);
            Assert.Equal(FarmModel.eWarningMode.ENABLED, farm.cropWarningMode);
            var mapFarm = c.Resolve<GameController>().mapController.farms[0];
            Assert.True(mapFarm.fullCropWarningTransform.gameObject.activeSelf);
            Assert.All(mapFarm.crops[0].plantTransforms, spot => Assert.Equal("ob_planta_carrot", spot.GetChild(0).name));
            // The earnings rate must equal vehicleCapacity times fruitValue divided by 60, to 6
            // decimal places.
            Assert.Equal(farm.vehicleCapacity * farm.fruitValue / 60, model.moneyEarnings, 6);
            // Money must have grown by more than ten times the earnings rate since the start.
            Assert.True(model.currentMoney > money + model.moneyEarnings * 10);
            // A finishVideoPowerUpTimestamp 60 past the model timestamp makes the power-up active.
            // After one frame the rate must be twice the one above.
            model.finishVideoPowerUpTimestamp = model.timestamp + 60;
            Host.Frames(1);
            Assert.Equal(2 * farm.vehicleCapacity * farm.fruitValue / 60, model.moneyEarnings, 6);
        }

        [Fact]
        public void MapShowsTheFarmAndItsCharactersAct()
        {
            // FRIEND_TOWNHALL is seeded at level 1 before login. The character list below is then
            // expected to end with a MAYOR that is farm.mayor.
            var c = Start(container => container.Resolve<GameDynamicModel>("localplayer").premiumResearches["FRIEND_TOWNHALL"] = new ResearchDynamicModel { level = 1 });
            var map = c.Resolve<GameController>().mapController;
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            // shown gives "hidden" when the transform is inactive in the hierarchy. Otherwise it
            // joins the names of its active direct children with commas, for example
            // "ob_almacen,vehiculo_1" for the first vehicle slot.
            System.Func<Transform, string> shown = t => t.gameObject.activeInHierarchy ? string.Join(",", t.Cast<Transform>().Where(x => x.gameObject.activeSelf).Select(x => x.name)) : "hidden";
            Assert.Equal("crop_base_0,crop_base_1,crop_base_2,ob_cultivo_carrot_1", shown(map.farms[0].crops[0].cropTransform));
            Assert.Equal("crop_base_0,crop_base_1,crop_base_2,ob_cultivo_carrot_0", shown(map.farms[0].crops[1].cropTransform));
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
            // Counts are taken before 600 frames. IndexOf pairs each character with its own count,
            // so every character must have played at least one more animator state.
            var played = characters.Select(x => x.animator.statesPlayed.Count).ToArray();
            Host.Frames(30 * 20);
            Assert.All(characters, x => Assert.True(x.animator.statesPlayed.Count > played[characters.IndexOf(x)]));

            // Clearing the map and then refreshing it must rebuild the first silo.
            c.Resolve<MapSystem>().ClearMap();
            c.Resolve<MapSystem>().RefreshMap();
            Assert.Equal("ob_silo", shown(map.silos.siloTransforms[0]));
        }

        /// <summary>
        /// The old container is not reused. The new SceneContext is looked up in the reloaded
        /// scene, and its container is waited on the same way as in Start.
        /// </summary>
        internal static DiContainer Restart(DiContainer c)
        {
            c.Resolve<RestartManager>().Restart();
            var again = Object.FindObjectOfType<SceneContext>().Container;
            Assert.True(Host.RunUntil(() => again.Resolve<GameController>().isEnabled, 10));
            return again;
        }

        [Fact]
        public void SavedProgressComesBackAtTheNextStart()
        {
            var c = Start();
            var farms = c.Resolve<FarmSystem>();
            farms.GetModel(0).dynamicModel.level = 1;
            farms.ResetFarm(farms.GetModel(0));
            farms.GetModel(0).dynamicModel.cropLevels.Add(2);
            // The save read right after the pause already holds level 1, so pausing is what writes
            // it.
            Host.Pause(true);
            Assert.Equal(1, c.Resolve<SaveSystem>().Load().farms[0].level);
            // Money is set after that save check, yet the restarted game must still show it.
            c.Resolve<GameController>().model.currentMoney = 5000;
            int players = GameServer.Server.Players.Count;

            var again = Restart(c);
            // No player is added, so the restart logs in again as the stored player.
            Assert.Equal(players, GameServer.Server.Players.Count);
            Assert.InRange(again.Resolve<GameController>().model.currentMoney, 5000, 5001);
            var farm = again.Resolve<FarmSystem>().GetModel(0);
            Assert.Equal(1, farm.dynamicModel.level);
            Assert.Equal(new[] { 0, 2 }, farm.dynamicModel.cropLevels);
            // Derived values such as fruitValue must be rebuilt from the saved level after the
            // restart.
            Assert.Equal(4, farm.fruitValue);
            var inbox = again.Resolve<zaltanix.ui.MenuProvider>().GetMenuNow<LabelPopup>("LabelPopup");
            Assert.True(inbox.isVisible);
            Assert.Equal("INBOX_WELCOME", inbox.title.text);
        }

        [Fact]
        public void SilosKeepTheEarningsOfTheirDurationWhileClosed()
        {
            var c = Start();
            var model = c.Resolve<GameController>().model;
            Host.Frames(30 * 30);
            model.silos.silos = 2;
            model.siloDurationIncrease = 0.5f;
            // Expected total duration: 2 silos times 3600 times (1 + 0.5) = 10800.
            Assert.Equal(2 * 3600 * 1.5f, c.Resolve<GameController>().GetTotalSilosDuration());
            double money = model.currentMoney, earnings = model.moneyEarnings;
            // Moving the timestamp 10 hours back makes the closed time longer than the 10800 silo
            // duration. The restart must then credit exactly 10800 seconds of earnings, to 1
            // decimal place. The pause must schedule a "SILOS" notification with that delay.
            model.timestamp -= 10 * 3600;
            Host.Pause(true);

            var again = Restart(c);
            Assert.Contains(LocalNotifications.DeviceNotifications.scheduled, n => n.data == "SILOS" && n.delaySeconds == 10800);
            Assert.Equal(money + earnings * 10800, again.Resolve<GameController>().model.currentMoney, 1);
        }

        [Fact]
        public void AChallengeIsDoneWhenItsFarmsReachTheirEvolutionAndPlants()
        {
            var c = Start(container =>
            {
                var player = container.Resolve<Zaltanix.Game.GameDynamicModel>("localplayer");
                // Two challenges are seeded, and the first of them becomes currentLocalChallenge.
                player.questGroups["CHALLENGES"] = new Zaltanix.Core.Game.Base.Model.Quests.QuestGroupDynamicModel { quests = new[] { "CHALLENGE_1", "CHALLENGE_2" } };
            });
            var model = c.Resolve<GameController>().model;
            var farms = c.Resolve<FarmSystem>();
            Assert.Equal("CHALLENGE_1", model.currentLocalChallenge.id);
            // Level 1, a reset, crop level 2 and a refreshed maxPlants set up the farm. Over 1800
            // frames it must complete CHALLENGE_1, and the current challenge then moves to
            // CHALLENGE_2.
            farms.GetModel(0).dynamicModel.level = 1;
            farms.ResetFarm(farms.GetModel(0));
            farms.GetModel(0).dynamicModel.cropLevels[0] = 2;
            farms.RefreshMaxPlants(farms.GetModel(0));
            Host.Frames(30 * 60);
            Assert.Equal("CHALLENGE_1", model.currentLocalChallenges[0].id);
            Assert.Equal("CHALLENGE_2", model.currentLocalChallenge.id);
            var menus = c.Resolve<zaltanix.ui.MenuProvider>();
            // The quest button icon and the notification text must switch to their completed
            // forms.
            Assert.Equal("icon_completed_mission", menus.GetMenuNow<MainMenu>("MainMenu").questButton.icon.sprite.name);
            Assert.Equal("UI_CHALLENGE_NOTIFICATION_COMPLETED", menus.GetMenuNow<ChallengeNotificationMenu>("ChallengeNotificationMenu").descriptionLabel.text);
        }

        [Fact]
        public void CropCapacityIsTheBuiltCropsCapacityWithTheResearch()
        {
            var c = Start();
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            // The expected value below adds two per-crop capacities for these three entries, so
            // the -1 entry is expected to add nothing.
            farm.dynamicModel.cropLevels = new System.Collections.Generic.List<int> { 0, -1, 2 };
            SetResearch(farm, "CROP_CAPACITY", 2);
            c.Resolve<FarmSystem>().RefreshResearch(farm, ResearchStaticModel.eResearchType.CROP_CAPACITY);
            // Research level 2 is expected to multiply the crops' sum by 1.2, checked to 4 decimal
            // places.
            Assert.Equal((20 + 120) * 1.2, farm.maxPlants, 4);
        }

        [Fact]
        public void VehiclesShipUpToTheirCapacity()
        {
            var c = Start();
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            // The added level gives a second vehicle. With research level 1 the capacity is
            // expected to be (10 + 25) times 1.1 = 38.5.
            farm.dynamicModel.vehicleLevels.Add(1);
            SetResearch(farm, "VEHICLE_CAPACITY", 1);
            c.Resolve<FarmSystem>().RefreshVehicleCapacity(farm);
            Assert.Equal((10 + 25) * 1.1, farm.vehicleCapacity, 4);
            Assert.Equal(2, farm.GetNumVehicles());
            farm.dynamicModel.plants = 20;
            // 20 plants is less than the 38.5 capacity, so UpdateSystem must return the value for
            // 20 plants and leave the vehicle warning off.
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
            // Three research levels are set and two research types are refreshed. The expected
            // multiplier on the level-1 fruitValue of 4 is 1.2.
            SetResearch(farm, "FRUIT_VALUE", 2);
            game.model.GetResearchByTemplateId("GOLDEN_CAT").level = 1;
            game.model.GetResearchByTemplateId("SCIENTIFIC").level = 2;
            farms.RefreshResearch(farm, ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT);
            farms.RefreshResearch(farm, ResearchStaticModel.eResearchType.FRUITS_MULT);
            // Showing the evolution loading screen must also switch the laboratory to its _2 mesh.
            game.ShowEvolutionLoading(farm);
            Assert.True(c.Resolve<zaltanix.ui.MenuProvider>().GetMenuNow<EvolutionLoadingScreen>("EvolutionLoadingScreen").isVisible);
            Assert.Equal("ob_laboratorio_carrot_2", game.mapController.farms[0].laboratoryTransform.Cast<Transform>().Last(t => t.gameObject.activeSelf).name);
            Assert.Equal(4 * 1.2, farm.fruitValue, 4);
            farm.dynamicModel.plants = 5;
            farms.UpdateSystem(0);
            // fruitsProduced is expected to be the 5 plants times 1.2.
            Assert.Equal(5 * 1.2, farm.dynamicModel.fruitsProduced, 4);
        }
    }
}
