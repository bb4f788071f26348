/*
 * Saved progress for one farm. The crop and vehicle lists hold one level per slot, research levels
 * are keyed by research id, and the template id links it to its static farm.
 */
using System.Collections.Generic;

namespace zaltanix.idlecats
{
    public class FarmDynamicModel
    {
        public string templateId;
        public int level;
        public int fruitLevelDiscovered;
        public double plants;
        public double fruitsProduced;
        public double fruitsSold;
        public List<int> cropLevels = new List<int>();
        public List<int> vehicleLevels = new List<int>();
        public Dictionary<string, int> researchLevels = new Dictionary<string, int>();
    }
}
