/*
 * Data for buildings: each template's build, price, production, capacity and boost values, and
 * each instance's saved state. In that state, times are integer timestamps and bIsBuilding and
 * bIsBoosted are 0 or 1 flags.
 */
namespace zaltanix.buildings
{
    public class BuildingStaticModel
    {
        public int build_time;
        public int instant_price;
        public string production_resource;
        public double production;
        public int capacity;
        public int boost_time;
        public int boost_factor;
    }

    public class BuildingDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
        public int bIsBuilding;
        public int buildEndTime;
        public int boostEndTime;
        public int lastProductionTime;
        public int bIsBoosted;
        public int storedResources;
    }
}
