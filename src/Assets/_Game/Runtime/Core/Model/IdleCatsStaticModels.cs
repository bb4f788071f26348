/*
 * Static templates read by the farm, research and controller code. Farm tables are indexed by
 * crop, vehicle or farm level, research templates give a type, tier and bonus per level, and the
 * config gives start values and silo timing.
 */
namespace zaltanix.idlecats
{
    public class FarmStaticModel
    {
        public string id;
        public double plants_per_min;
        /// <summary>
        /// Indexed by crop level; SumByLevel adds one entry for each built crop slot.
        /// </summary>
        public double[] crop_max_plants;
        public double[][] crop_prices;
        public int type_index;
        public string icon;
        public string mesh_infix;
        /// <summary>
        /// Indexed by farm level; its length minus one is the total for the farm's achievement.
        /// </summary>
        public float[] fruit_values;
        public double[] discover_prices;
        public double[] evolve_prices;
        /// <summary>
        /// Indexed by vehicle level, in the same way as crop_max_plants.
        /// </summary>
        public double[] vehicle_max_fruits;
        /// <summary>
        /// The length of the first row is the farm's maximum vehicle count.
        /// </summary>
        public double[][] vehicle_prices;
    }

    public class ResearchStaticModel
    {
        public enum eResearchType
        {
            FRUIT_VALUE_MULT_IT,
            CROP_CAPACITY,
            VEHICLE_CAPACITY,
            PLANTS_PER_MIN,
            FRUITS_MULT,
            VEHICLE_COST,
            FARMERS
        }

        public string id;
        public string icon;
        public eResearchType type;
        public int tier;
        /// <summary>
        /// Bonus per level; ResearchModel.GetValue multiplies it by the level.
        /// </summary>
        public float value;
        public double price;
        public double price_multiplier;
        public int max_level;
    }

    public class ResearchTierStaticModel
    {
        public string id;
        public int required_researches;
    }

    public class GameConfigStaticModel
    {
        public int[] max_silos;
        public double start_money;
        public int start_silos;
        /// <summary>
        /// Offline time per silo, in the same units as the server timestamps, scaled by the silo
        /// count and the duration increase.
        /// </summary>
        public float silo_duration;
        public double min_money_earnings;
    }

    public class BoosterStaticModel
    {
        public enum eBoosterId
        {
            ULTRA_CAT
        }

        public string icon;
        public int duration;
    }

    public class SaleInfoStaticModel
    {
        public int popup_color;
        public int x_value;
        public bool has_pro_license;
        public string[] card_ids;
        public int[] card_amounts;
        public string[] boost_ids;
    }

    public class SaleStaticModel
    {
        public string in_app;
        public int duration;
    }

    public class SaleTierStaticModel
    {
        public string[] sales;
    }
}
