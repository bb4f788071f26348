/*
 * A warehouse of quest groups, adding nothing to the generic base.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    public class QuestsGroupsWarehouse : Warehouse<QuestGroup>
    {
    }
}
