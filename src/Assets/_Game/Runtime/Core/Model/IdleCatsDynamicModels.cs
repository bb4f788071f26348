/*
 * Runtime research and silo state. A ResearchModel pairs a research template with a level and
 * derives its bonus as level times the template value, which FarmSystem adds up per research type.
 */
namespace zaltanix.idlecats
{
    public class ResearchDynamicModel
    {
        public int level;
    }

    public class ResearchModel
    {
        public string templateId;
        public int tier;
        public int level;
        public ResearchStaticModel staticModel;

        public ResearchStaticModel.eResearchType type { get { return staticModel.type; } }

        public ResearchModel(ResearchStaticModel staticModel, int level)
        {
            this.staticModel = staticModel;
            this.level = level;
            templateId = staticModel.id;
            tier = staticModel.tier;
        }

        public float GetValue()
        {
            // Example: level 4 with a value of 0.05 gives 0.2.
            return level * staticModel.value;
        }

        public string GetDescriptionValue()
        {
            // FARMERS shows the raw value; every other type shows it as a percentage, so 0.125
            // shows as 12.5%.
            return type == ResearchStaticModel.eResearchType.FARMERS ? staticModel.value.ToString() : (staticModel.value * 100).ToString("0.#") + "%";
        }
    }

    public class SilosModel
    {
        public int silos;
    }
}
