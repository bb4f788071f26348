using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Progress;
using zaltanix.buildings;

namespace zaltanix.corebase
{
    public interface IGameDynamicModel
    {
        IEnumerable<string> Items { get; }
        IEnumerable<string> Inventories { get; }

        ItemDynamicModel GetItem(string id);
        InventoryDynamicModel GetInventory(string id);
        InventoryDynamicModel GetInventoryByTemplateId(string templateId);
        BuildingDynamicModel GetBuilding(string id);
        ProgressDynamicModel GetProgressByTemplateId(string templateId);
    }
}
