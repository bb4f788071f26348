/*
 * Checks that pausing schedules five device notifications in a fixed order, each with a delay
 * worked out from the game state. The video power-up is set to end 600 seconds after server time,
 * and 150 frames pass before the pause. After the pause the server time is read again, and each
 * delay is compared with the value worked out from that time and from farm 0.
 */
using System;
using System.Linq;
using LocalNotifications;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;
using zaltanix.idlecats;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class NotificationsTests
    {
        [Fact]
        public void PauseSchedulesTheGamesNotificationsWithTheDurationsOfItsFarms()
        {
            var c = GameTests.Start();
            var game = c.Resolve<GameController>();
            var time = c.Resolve<ServerTimeController>();
            int videoEnd = game.model.finishVideoPowerUpTimestamp = time.GetServerTimestamp() + 600;
            Host.Frames(30 * 5);
            var farm = c.Resolve<FarmSystem>().GetModel(0);

            Host.Pause(true);
            int now = time.GetServerTimestamp();
            // Plants are floored before the time-to-fill values are worked out.
            double plants = Math.Floor(farm.dynamicModel.plants), perSec = farm.GetPlantsIncreasePerSec();
            var delays = DeviceNotifications.scheduled.ToDictionary(n => n.data, n => n.delaySeconds);
            Assert.Equal(new[] { "DAILY_REWARD", "SILOS", "VIDEO_MULTIPLIER", "FULL_CROPS", "FULL_VEHICLES" }, delays.Keys);
            // The daily reward is due one minute after the next UTC midnight, within 1 second.
            Assert.Equal(DateTime.UtcNow.Date.AddDays(1).AddMinutes(1).ToTimestamp() - now, delays["DAILY_REWARD"], 1.0);
            Assert.Equal(game.GetTotalSilosDuration(), delays["SILOS"]);
            Assert.Equal(videoEnd - now, delays["VIDEO_MULTIPLIER"]);
            Assert.Equal((farm.maxPlants - plants) / perSec, delays["FULL_CROPS"]);
            // The vehicle delay uses vehicleCapacity divided by the total fruits multiplier as the
            // plant count to reach.
            Assert.Equal((farm.vehicleCapacity / farm.GetTotalFruitsMultiplier() - plants) / perSec, delays["FULL_VEHICLES"]);
        }
    }
}
