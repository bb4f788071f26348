namespace zaltanix.buildings
{
    public class BuildingStaticModel { }

    public class BuildingDynamicModel
    {
        public int level;
        public int bIsBoosted;
        public int storedResources;
    }
}
