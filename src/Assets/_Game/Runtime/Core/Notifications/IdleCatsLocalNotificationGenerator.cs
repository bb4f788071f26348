/*
 * Builds the local push notifications to schedule from the current game state.
 * GenerateNotifications looks for the GameController in the scene and returns null if it, the
 * static model, the default game config or the controller's model is missing. Otherwise it always
 * adds a daily reward notice. If a farm system exists, it also adds a silos notice, a video
 * multiplier notice while the power-up is still running, and crop-full and vehicle-full notices
 * for the soonest farm. CreateNotification sets the app name as the title, with the key's _TITLE
 * and _TICKER texts from Language.Get under NATIVE as subtitle and ticker.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats
{
    public class IdleCatsLocalNotificationGenerator
        : zaltanix.localpushnotification.LocalPushNotificationGenerator
    {
        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private GameSettings _gameSettings;

        [Inject]
        private ServerTimeController _serverTimeController;

        /// <summary>
        /// When set to true, each created notification is logged with its delay broken into hours,
        /// minutes and seconds.
        /// </summary>
        private bool isDebug = false;

        public override zaltanix.localpushnotification.PendingNotification[] GenerateNotifications()
        {
            // FindObjectOfType searches the loaded scene on every call, so the controller is not
            // cached between generations.
            GameController gameController = GameObject.FindObjectOfType<GameController>();
            if (gameController == null ||
                _gameStaticModel == null ||
                _gameStaticModel.GetGameConfig() == null ||
                gameController.model == null)
            {
                return null;
            }

            List<zaltanix.localpushnotification.PendingNotification> generatedNotifications = new List<zaltanix.localpushnotification.PendingNotification>();

            // All durations below are in seconds from this server time, as the debug log's
            // TimeSpan.FromSeconds shows.
            int serverTimestamp = _serverTimeController.GetServerTimestamp();

            DateTime utcNow = DateTime.UtcNow;
            DateTime today = utcNow.Date;
            DateTime midnight = today.AddDays(1);
            midnight = midnight.AddMinutes(1);
            // The device's UTC clock picks the target of one minute past the next UTC midnight,
            // and server time is the start. At 22:30 UTC with matching clocks, the target is 00:01
            // and the delay is 5460 s. A skew between the device and server clocks shifts the
            // delay by the same amount.
            double dailyRewardDuration = midnight.ToTimestamp() - serverTimestamp;

            zaltanix.localpushnotification.PendingNotification dailyRewardNotification = CreateNotification("DAILY_REWARD", dailyRewardDuration, "DAILY_REWARD");
            generatedNotifications.Add(dailyRewardNotification);

            FarmSystem farmSystem = gameController.farmSystem;
            // Without a farm system only the daily reward notice is returned.
            if (farmSystem == null)
                return generatedNotifications.ToArray();

            // The silos notice is added with whatever duration the controller reports, with no
            // check for zero or negative values.
            float totalSilosDuration = gameController.GetTotalSilosDuration();
            zaltanix.localpushnotification.PendingNotification silosFullNotification = CreateNotification("SILOS", totalSilosDuration, "SILOS");
            generatedNotifications.Add(silosFullNotification);

            int finishVideoPowerUpTimestamp = gameController.model.finishVideoPowerUpTimestamp;

            float videoRewardDuration = finishVideoPowerUpTimestamp - serverTimestamp;
            // A finish time at or before now means the power-up has ended, so no notice is
            // scheduled.
            if (videoRewardDuration > 0)
            {
                zaltanix.localpushnotification.PendingNotification videoRewardNotification = CreateNotification("VIDEO_MULTIPLIER", videoRewardDuration, "VIDEO_MULTIPLIER");
                generatedNotifications.Add(videoRewardNotification);
            }


            bool hamsterCrop = false;
            // These start at MaxValue so the first qualifying farm always becomes the minimum; the
            // flags record whether any farm qualified.
            double minHamsterCropDuration = Double.MaxValue;

            bool hamsterVehicle = false;
            double minHamsterVehicleDuration = Double.MaxValue;

            int farmsCount = farmSystem.modelManager.models.Count;

            for (int i = 0; i < farmsCount; i++)
            {
                FarmModel farmModel = farmSystem.modelManager.models[i];

                // Plants are floored so a fractional amount does not shorten the estimated wait.
                double farmPlants = Math.Floor(farmModel.dynamicModel.plants);
                double maxFarmPlants = farmModel.maxPlants;
                double farmPlantsIncreasePerSec = farmModel.GetPlantsIncreasePerSec();

                double plantsLeft = maxFarmPlants - farmPlants;
                // Full farms and farms with no growth are skipped, which also keeps the divisions
                // below away from zero.
                if (plantsLeft > 0 && farmPlantsIncreasePerSec > 0)
                {
                    // For example, max 1000, 400 plants and 2 per second give a wait of 300 s.
                    double duration = plantsLeft / farmPlantsIncreasePerSec;
                    if (duration < minHamsterCropDuration)
                    {
                        hamsterCrop = true;
                        minHamsterCropDuration = duration;
                    }

                    double plantsMultiplier = farmModel.GetTotalFruitsMultiplier();

                    // Vehicle capacity is converted into plants by dividing by the fruit
                    // multiplier. A capacity of 600 with multiplier 3 is 200 plants, so 150 plants
                    // growing at 2 per second fill it in 25 s.
                    double vehiclePlantCapacity = farmModel.vehicleCapacity / plantsMultiplier;

                    double vehiclesLeft = vehiclePlantCapacity - farmPlants;
                    // A farm counts only if it is below vehicle capacity and can reach that
                    // capacity before the crop itself is full.
                    if (vehiclesLeft > 0 && vehiclePlantCapacity <= maxFarmPlants)
                    {
                        double vehicleDuration = vehiclesLeft / farmPlantsIncreasePerSec;
                        if (vehicleDuration < minHamsterVehicleDuration)
                        {
                            hamsterVehicle = true;
                            minHamsterVehicleDuration = vehicleDuration;
                        }
                    }
                }
            }

            // At most one crop notice and one vehicle notice are sent, each for the farm that
            // reaches its limit first.
            if (hamsterCrop)
            {
                zaltanix.localpushnotification.PendingNotification hamsterCropFull = CreateNotification("FULL_CROPS", minHamsterCropDuration, "FULL_CROPS");
                generatedNotifications.Add(hamsterCropFull);
            }
            if (hamsterVehicle)
            {
                zaltanix.localpushnotification.PendingNotification hamsterVehicleFull = CreateNotification("FULL_VEHICLES", minHamsterVehicleDuration, "FULL_VEHICLES");
                generatedNotifications.Add(hamsterVehicleFull);
            }

            return generatedNotifications.ToArray();
        }

        private zaltanix.localpushnotification.PendingNotification CreateNotification(string key, double duration, string trackingType)
        {
            string titleKey = _gameSettings.APP_NAME;
            string subtitleKey = Language.Get(key + "_TITLE", "NATIVE");
            string tickerKey = Language.Get(key + "_TICKER", "NATIVE");

            if (isDebug)
            {
                TimeSpan t = TimeSpan.FromSeconds(duration);
                Debug.LogError("NOTIFICATION:  TITLE: " + titleKey + " SUBTITLE: " + subtitleKey + " DURATION: " + t.Hours + " : " + t.Minutes + " : " + t.Seconds);
            }

            // The trailing -1 and false are passed through to PendingNotification unchanged.
            return new zaltanix.localpushnotification.PendingNotification(titleKey, subtitleKey, tickerKey, trackingType, duration, -1, false);
        }
    }
}
