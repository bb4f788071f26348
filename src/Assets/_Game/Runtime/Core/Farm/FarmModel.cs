/*
 * Joins one farm's static template and its saved progress with working values that FarmSystem
 * recomputes from them: capacities, rates, multipliers and farmer count. It also holds the
 * characters assigned to the farm and its warning flags. Per-second production is derived from the
 * per-minute rate, and vehicle counts are derived from the per-slot levels.
 */
using System.Collections.Generic;

namespace zaltanix.idlecats
{
    public class FarmModel : IModelType
    {
        public enum eWarningMode
        {
            DISABLED,
            ENABLED
        }

        public FarmStaticModel staticModel;
        public FarmDynamicModel dynamicModel;

        public List<ResearchModel> researches = new List<ResearchModel>();
        public int researchLevelsCount;

        public double maxPlants;
        public double plantsIncreasePerMin;
        public double fruitValue;
        public double fruitsMultiplier = 1;
        public double vehicleCapacity;
        public double vehicleCostMultiplier;
        /// <summary>
        /// Stays at one farmer until the FARMERS research refresh sets it to one plus the research
        /// value.
        /// </summary>
        public int numFarmers = 1;
        public float tapValueMultiplier = 1;
        public float resistance = 1;

        /// <summary>
        /// One entry per crop slot, holding the plant count last drawn on the map; -2 never matches
        /// a computed count, so the first map refresh draws every crop.
        /// </summary>
        public List<int> cropPlantModes = new List<int>();
        public eWarningMode cropWarningMode;
        public eWarningMode vehicleWarningMode;

        public List<CharacterController> farmers = new List<CharacterController>();
        public List<CharacterController> managers = new List<CharacterController>();
        public CharacterController mayor;
        public CharacterController mechanic;
        public CharacterController scientist;

        /// <summary>
        /// The farm id is the template's type_index, which GameController also uses to index the
        /// map's farms.
        /// </summary>
        public int id { get { return staticModel.type_index; } }
        public double plants { get { return dynamicModel.plants; } }
        public int fruitLevelDiscovered { get { return dynamicModel.fruitLevelDiscovered; } set { dynamicModel.fruitLevelDiscovered = value; } }

        public FarmModel(FarmStaticModel staticModel, FarmDynamicModel dynamicModel)
        {
            this.staticModel = staticModel;
            this.dynamicModel = dynamicModel;
        }

        public double GetPlantsIncreasePerMin()
        {
            // Example: 30 plants per minute with a multiplier of 1.5 gives 45 per minute, so
            // GetPlantsIncreasePerSec returns 0.75.
            return plantsIncreasePerMin * tapValueMultiplier;
        }

        public double GetPlantsIncreasePerSec()
        {
            return GetPlantsIncreasePerMin() / 60;
        }

        public float GetResistancePercentage()
        {
            return resistance;
        }

        public int GetNumFarmers()
        {
            return numFarmers;
        }

        public double GetTotalFruitsMultiplier()
        {
            return fruitsMultiplier;
        }

        public double GetFruitsProduced()
        {
            return dynamicModel.fruitsSold;
        }

        public int GetVehicleLevel(int index)
        {
            // A slot index past the end of the list returns -1, the same value that SumByLevel
            // treats as unbuilt.
            return index < dynamicModel.vehicleLevels.Count ? dynamicModel.vehicleLevels[index] : -1;
        }

        public int GetNumVehicles()
        {
            // Counts slots at level 0 or above, so slots holding -1 are not counted.
            return GetNumVehiclesAtLevel(0);
        }

        public int GetNumVehiclesAtLevel(int level)
        {
            return CountAtLeast(dynamicModel.vehicleLevels, level);
        }

        /// <summary>
        /// Example: levels {2, 0, -1} give 1 for level 1 and 2 for level 0.
        /// </summary>
        public static int CountAtLeast(List<int> levels, int level)
        {
            int count = 0;
            foreach (int l in levels)
            {
                if (l >= level) count++;
            }
            return count;
        }

        public int GetMaxVehicles()
        {
            // The maximum number of vehicles is the length of the first vehicle price row.
            return staticModel.vehicle_prices[0].Length;
        }
    }
}
