/*
 * Widget holding the label that shows a booster's remaining time.
 */
using TMPro;

namespace zaltanix.idlecats
{
    public class BoosterBonusWidget : ShownWidget
    {
        public TextMeshProUGUI timeLeftLabel;
    }
}
