/*
 * A warehouse of Statistic objects, adding nothing to the generic base.
 */
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;

namespace Zaltanix.Game.Warehouses
{
    public class StatisticsWarehouse : Warehouse<Statistic>
    {
    }
}
