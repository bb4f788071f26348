namespace zaltanix.idlecats
{
    public class FarmStaticModel
    {
        public int type_index;
        public string icon;
        public string mesh_infix;
        public float[] fruit_values;
        public double[] discover_prices;
        public double[] evolve_prices;
        public double[] vehicle_max_fruits;
        public double[][] vehicle_prices;
    }

    public class ResearchStaticModel
    {
        public enum eResearchType
        {
            FRUIT_VALUE_MULT_IT
        }

        public string icon;
        public eResearchType type;
    }

    public class ResearchTierStaticModel
    {
        public string id;
        public int required_researches;
    }

    public class GameConfigStaticModel
    {
        public int[] max_silos;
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

    public class SaleStaticModel { }

    public class SaleTierStaticModel
    {
        public string[] sales;
    }
}
