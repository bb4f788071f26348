namespace zaltanix.idlecats
{
    /// <summary>The research that hires the farm's manager: one level at a time whatever the popup's mode.</summary>
    public class ManagerResearchCellView : ResearchCellView
    {
        protected override int GetLevelsToBuy()
        {
            return 1;
        }
    }
}
