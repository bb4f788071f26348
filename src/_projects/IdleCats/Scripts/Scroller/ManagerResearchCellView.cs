/*
 * A research cell that always prices and buys one level, whatever the popup mode.
 */
namespace zaltanix.idlecats
{
    public class ManagerResearchCellView : ResearchCellView
    {
        protected override int GetLevelsToBuy()
        {
            return 1;
        }
    }
}
