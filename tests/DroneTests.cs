/*
 * Plays the started game through scripted commands and checks drones: catching one adds money or
 * gems and counts it, the gold drone's gift follows its cash probability, and an uncaught drone
 * leaves and returns on fixed timings. Each test starts the game with GameTests.Start, waits for a
 * drone with Flying, then clicks through Run and waits out frames or time with Host.RunUntil.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.corebase.user;
using zaltanix.idlecats;
using Zenject;
using static Example.Commands;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class DroneTests
    {
        /// <summary>
        /// FindObjectsOfType returns only active objects, so this waits until the named drone is
        /// shown and fails the test if that takes longer than the given seconds.
        /// </summary>
        private static DroneController Flying(string id, float seconds)
        {
            DroneController drone = null;
            Assert.True(Host.RunUntil(() => (drone = Object.FindObjectsOfType<DroneController>().FirstOrDefault(d => d.name == "Drone_" + id)) != null, seconds));
            return drone;
        }

        [Fact]
        public void ACaughtDroneGivesMoneyOrGemsThroughTheServerAndCounts()
        {
            var c = GameTests.Start();
            GameModel model = c.Resolve<GameController>().model;
            DroneController black = Flying("BLACK", 31);
            // The prize must exceed 60 times the earnings-with-minimum value, and both figures are
            // read before the click.
            double money = model.currentMoney, minPrize = 60 * c.Resolve<FarmSystem>().GetMoneyEarningsWithMinimum();
            Run("click Drone_BLACK.DroneController OnDroneClick");
            Run("frames 40");
            Assert.True(model.currentMoney > money + minPrize);
            Assert.Equal(1, model.dronesCaught);
            Assert.True(((BirdGiftWidget)Resolve("MainMenu.birdGiftWidget")).gameObject.activeSelf);
            Assert.True(Host.RunUntil(() => !black.gameObject.activeSelf, 2));

            // With a probability below zero, the gold drone's gift is expected to be gems, 10 of
            // them.
            c.Resolve<GameStaticModel>().GetDrone("GOLD").cash_probability = -1;
            Flying("GOLD", 90);
            var user = c.Resolve<UserController>();
            int gems = user.GetResourceAmount("gems");
            Run("click Drone_GOLD.DroneController OnDroneClick");
            var popup = c.Resolve<zaltanix.ui.MenuProvider>().GetMenuNow<BirdVideoPopup>("BirdVideoPopup");
            Assert.True(Host.RunUntil(() => popup.isVisible, 5));
            Assert.Equal(gems + 10, user.GetResourceAmount("gems"));
            Assert.Equal("10", popup.amountLabel.text);
            Assert.Equal(2, model.dronesCaught);
        }

        [Fact]
        public void TheGoldDronesCashGiftIsCollectedOnAccepting()
        {
            var c = GameTests.Start();
            GameModel model = c.Resolve<GameController>().model;
            // Set to 101 so the test gets the cash gift, which on accepting must exceed 300 times
            // the earnings value.
            c.Resolve<GameStaticModel>().GetDrone("GOLD").cash_probability = 101;
            Flying("GOLD", 121);
            Run("click Drone_GOLD.DroneController OnDroneClick");
            Run("frames 40");
            var popup = (BirdVideoPopup)Resolve("BirdVideoPopup");
            Assert.True(popup.isVisible);
            double money = model.currentMoney, minPrize = 300 * c.Resolve<FarmSystem>().GetMoneyEarningsWithMinimum();
            Run("click BirdVideoPopup OnAcceptButtonClick");
            Assert.True(model.currentMoney > money + minPrize);
            Assert.False(popup.isVisible);

            Run("click BirdVideoPopup SetGift GEMS 5");
            Assert.Equal("5", popup.amountLabel.text);
        }

        [Fact]
        public void AnUncaughtDroneFliesAwayAfterItsTimeAndComesBackAfterItsWait()
        {
            GameTests.Start();
            DroneController black = Flying("BLACK", 31);
            // The checks pin the timings: the drone is still shown after 19.9 s and gone within
            // 0.2 s more, so it leaves at about 20 s; it then stays hidden for at least 59.9 s and
            // is back within 121 s more.
            Assert.False(Host.RunUntil(() => !black.gameObject.activeSelf, 19.9f));
            Assert.True(Host.RunUntil(() => !black.gameObject.activeSelf, 0.2f));
            Assert.False(Host.RunUntil(() => black.gameObject.activeSelf, 59.9f));
            Assert.True(Host.RunUntil(() => black.gameObject.activeSelf, 121));
        }
    }
}
