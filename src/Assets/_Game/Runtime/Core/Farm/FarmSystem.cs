/*
 * Owns every farm model and turns static templates, saved progress and research levels into each
 * farm's working values. AddFarm builds a model, starting a fresh farm when no save exists. It
 * adds one research model per research template, sorted by tier, registers the model and
 * recomputes every research-driven value. ResetFarm returns an existing model to that starting
 * state. UpdateSystem advances every farm each frame: plants grow toward capacity, vehicles ship
 * up to their capacity, and the summed per-second money rate goes back to the game controller.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace zaltanix.idlecats
{
    public class FarmSystem
    {
        [Inject] private GameController _gameController;
        [Inject] private GameStaticModel _gameStaticModel;

        /// <summary>
        /// Every farm added is kept here; UpdateSystem loops over its models each frame and
        /// GetModel looks them up by id.
        /// </summary>
        public ModelManager<FarmModel> modelManager = new ModelManager<FarmModel>();

        //---------------------------------------
        // Public Methods

        public FarmModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public FarmModel AddFarm(FarmStaticModel staticModel, FarmDynamicModel dynamicModel)
        {
            // With no saved progress, a new record is made from the template, with one crop slot
            // and one vehicle slot at level 0.
            if (dynamicModel == null)
            {
                dynamicModel = new FarmDynamicModel { templateId = staticModel.id };
                StartFarm(dynamicModel);
            }
            FarmModel farmModel = new FarmModel(staticModel, dynamicModel);
            foreach (ResearchStaticModel research in _gameStaticModel.researches.Values)
            {
                int level;
                // A research that the save does not list keeps level 0, the default TryGetValue
                // leaves in its out value.
                dynamicModel.researchLevels.TryGetValue(research.id, out level);
                farmModel.researches.Add(new ResearchModel(research, level));
            }
            // List.Sort is not stable, so the order of researches within one tier is not fixed.
            farmModel.researches.Sort((a, b) => a.tier.CompareTo(b.tier));
            // Adds one -2 marker per saved crop slot so the map redraws each crop on its first
            // refresh.
            foreach (int level in dynamicModel.cropLevels)
            {
                farmModel.cropPlantModes.Add(-2);
            }
            modelManager.AddModel(farmModel);
            // Must run after the research list is filled, because every computed value reads
            // research levels.
            RefreshAll(farmModel);
            return farmModel;
        }

        public void ResetFarm(FarmModel farmModel)
        {
            // Resets the saved progress to one crop slot, so a single plant-mode marker matches
            // it.
            StartFarm(farmModel.dynamicModel);
            farmModel.cropPlantModes.Clear();
            farmModel.cropPlantModes.Add(-2);
            farmModel.farmers.Clear();
            farmModel.managers.Clear();
            farmModel.mayor = farmModel.mechanic = farmModel.scientist = null;
            // Only the levels are zeroed; the research models stay in place and keep their order.
            foreach (ResearchModel research in farmModel.researches)
            {
                research.level = 0;
            }
            RefreshAll(farmModel);
        }

        public void RefreshMaxPlants(FarmModel farmModel)
        {
            // Example: crop levels {0, 2} with crop_max_plants {100, 150, 200} and a capacity
            // research value of 0.1 give (100 + 200) × 1.1 = 330.
            farmModel.maxPlants = SumByLevel(farmModel.dynamicModel.cropLevels, farmModel.staticModel.crop_max_plants)
                                  * (1 + GetResearchValue(farmModel, ResearchStaticModel.eResearchType.CROP_CAPACITY));
        }

        public void RefreshVehicleCapacity(FarmModel farmModel)
        {
            farmModel.vehicleCapacity = SumByLevel(farmModel.dynamicModel.vehicleLevels, farmModel.staticModel.vehicle_max_fruits)
                                        * (1 + GetResearchValue(farmModel, ResearchStaticModel.eResearchType.VEHICLE_CAPACITY));
        }

        public void RefreshResearch(FarmModel farmModel, ResearchStaticModel.eResearchType type)
        {
            // Read once before the switch; the two capacity cases read it again inside their own
            // refresh methods.
            float value = GetResearchValue(farmModel, type);
            // Total research levels across this farm's researches are recounted on every call,
            // whatever the type.
            farmModel.researchLevelsCount = 0;
            foreach (ResearchModel research in farmModel.researches)
            {
                farmModel.researchLevelsCount += research.level;
            }
            switch (type)
            {
                case ResearchStaticModel.eResearchType.CROP_CAPACITY:
                    RefreshMaxPlants(farmModel);
                    break;
                case ResearchStaticModel.eResearchType.VEHICLE_CAPACITY:
                    RefreshVehicleCapacity(farmModel);
                    break;
                case ResearchStaticModel.eResearchType.PLANTS_PER_MIN:
                    farmModel.plantsIncreasePerMin = farmModel.staticModel.plants_per_min * (1 + value);
                    break;
                case ResearchStaticModel.eResearchType.FRUITS_MULT:
                    farmModel.fruitsMultiplier = 1 + value;
                    break;
                case ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT:
                    // Uses the fruit value for the farm's current level, so fruitValue only
                    // follows a level change after this case runs again.
                    farmModel.fruitValue = farmModel.staticModel.fruit_values[farmModel.dynamicModel.level] * (1 + value);
                    break;
                case ResearchStaticModel.eResearchType.VEHICLE_COST:
                    // Stores the summed research value itself, not one plus it as the other
                    // multipliers do.
                    farmModel.vehicleCostMultiplier = value;
                    break;
                case ResearchStaticModel.eResearchType.FARMERS:
                    // The value is truncated: 2.7 gives 1 + 2 = 3 farmers.
                    farmModel.numFarmers = 1 + (int)value;
                    break;
            }
        }

        /// <summary>
        /// Returns money per second, not money for this frame; the game controller multiplies it by
        /// deltaTime.
        /// </summary>
        public double UpdateSystem(float deltaTime)
        {
            double earnings = 0;
            foreach (FarmModel farmModel in modelManager.models)
            {
                FarmDynamicModel dynamicModel = farmModel.dynamicModel;
                // Plants never exceed maxPlants. Example: 90 plants growing 0.75 per second for 20
                // s reach 105, which is clamped to a cap of 100.
                dynamicModel.plants = Math.Min(farmModel.maxPlants, dynamicModel.plants + farmModel.GetPlantsIncreasePerSec() * deltaTime);
                // Fruits produced is recomputed from the current plants each call, not added up
                // over time.
                dynamicModel.fruitsProduced = dynamicModel.plants * farmModel.GetTotalFruitsMultiplier();
                // Shipping is per minute, at the smaller of fruits produced and vehicle capacity.
                // Example: 120 fruits with a capacity of 80 ship 80 per minute, adding 80 / 60 ×
                // deltaTime to fruits sold and 80 × fruitValue / 60 to the per-second earnings.
                double shippedPerMin = Math.Min(dynamicModel.fruitsProduced, farmModel.vehicleCapacity);
                dynamicModel.fruitsSold += shippedPerMin / 60 * deltaTime;
                earnings += shippedPerMin * farmModel.fruitValue / 60;
                // A warning turns on once the crops are full or production reaches vehicle
                // capacity; GameController shows these on the map.
                farmModel.cropWarningMode = dynamicModel.plants >= farmModel.maxPlants ? FarmModel.eWarningMode.ENABLED : FarmModel.eWarningMode.DISABLED;
                farmModel.vehicleWarningMode = dynamicModel.fruitsProduced >= farmModel.vehicleCapacity ? FarmModel.eWarningMode.ENABLED : FarmModel.eWarningMode.DISABLED;
            }
            return earnings;
        }

        public double GetMoneyEarningsWithMinimum()
        {
            // Never lower than the configured minimum earnings.
            return Math.Max(_gameController.model.moneyEarnings, _gameStaticModel.GetGameConfig().min_money_earnings);
        }

        //---------------------------------------
        // Private Methods

        private void RefreshAll(FarmModel farmModel)
        {
            // Passes every research type through RefreshResearch in enum order, so all derived
            // values are rebuilt.
            foreach (ResearchStaticModel.eResearchType type in Enum.GetValues(typeof(ResearchStaticModel.eResearchType)))
            {
                RefreshResearch(farmModel, type);
            }
        }

        private void StartFarm(FarmDynamicModel dynamicModel)
        {
            dynamicModel.plants = 0;
            // New lists replace the old ones instead of clearing them.
            dynamicModel.cropLevels = new List<int> { 0 };
            dynamicModel.vehicleLevels = new List<int> { 0 };
            dynamicModel.researchLevels.Clear();
        }

        // A level below 0 is not built.
        private static double SumByLevel(List<int> levels, double[] values)
        {
            double sum = 0;
            foreach (int level in levels)
            {
                // Example: levels {1, -1} with values {5, 8} sum to 8.
                sum += level >= 0 ? values[level] : 0;
            }
            return sum;
        }

        private float GetResearchValue(FarmModel farmModel, ResearchStaticModel.eResearchType type)
        {
            float value = 0;
            foreach (ResearchModel research in farmModel.researches)
            {
                // Each research adds level × value; for example, level 3 at 0.05 adds 0.15.
                value += research.type == type ? research.GetValue() : 0;
            }
            // Premium researches are shared by all farms and add on top of the farm's own
            // research.
            foreach (ResearchModel research in _gameController.model.premiumResearches)
            {
                value += research.type == type ? research.GetValue() : 0;
            }
            return value;
        }
    }
}
