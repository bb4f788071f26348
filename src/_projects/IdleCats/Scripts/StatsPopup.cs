/*
 * Refreshes every stat widget each time the popup starts animating in.
 */
namespace zaltanix.idlecats
{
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
