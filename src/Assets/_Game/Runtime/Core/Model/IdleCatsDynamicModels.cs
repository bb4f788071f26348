namespace zaltanix.idlecats
{
    public class ResearchDynamicModel { }

    public class ResearchModel
    {
        public string templateId;
        public int tier;
        public int level;
        public ResearchStaticModel staticModel;

        public ResearchStaticModel.eResearchType type { get { return staticModel.type; } }
    }

    public class SilosModel
    {
        public int silos;
    }
}
