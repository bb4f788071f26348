using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    /// <summary>The player's quest groups by id.</summary>
    public class QuestsGroupsWarehouse : Warehouse<QuestGroup>
    {
    }
}
