using TMPro;

namespace zaltanix.idlecats
{
    /// <summary>A running booster's time left, in the main menu.</summary>
    public class BoosterBonusWidget : ShownWidget
    {
        public TextMeshProUGUI timeLeftLabel;
    }
}
