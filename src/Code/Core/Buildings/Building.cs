/*
 * Pairs a building's static template with its dynamic saved state. The getters read Data, so Init
 * must run first, and IsBuilding maps the integer flag 1 to true. BuildingsController keeps the
 * buildings under construction, keyed by id.
 */
using System.Collections.Generic;

namespace zaltanix.buildings
{
    public class Building
    {
        public BuildingStaticModel Template { get; private set; }
        public BuildingDynamicModel Data { get; private set; }

        public string Id { get { return Data.id; } }
        public string TemplateId { get { return Data.templateId; } }
        public int Level { get { return Data.level; } }
        public bool IsBuilding { get { return Data.bIsBuilding == 1; } }

        public void Init(BuildingStaticModel template, BuildingDynamicModel data)
        {
            Template = template;
            Data = data;
        }
    }

    public class BuildingsController
    {
        public readonly Dictionary<string, Building> constructing = new Dictionary<string, Building>();
    }
}
