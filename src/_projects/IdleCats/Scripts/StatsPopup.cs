namespace zaltanix.idlecats
{
    /// <summary>The player's stats, each its StatWidget, as they are when the popup opens.</summary>
    public class StatsPopup : IdleCatsBasicPopup
    {
        public StatWidget[] statWidgets;

        public void OnInAnimationStart()
        {
            foreach (StatWidget statWidget in statWidgets)
            {
                statWidget.RefreshStat();
            }
        }
    }
}
