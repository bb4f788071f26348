using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlecats
{
    /// <summary>Shows the money a bird dropped for a while.</summary>
    public class BirdGiftWidget : TimedWidget
    {
        public TextMeshProUGUI moneyLabel;

        public void SetMoney(double money)
        {
            string unit;
            moneyLabel.text = money.ToLongUnit(out unit) + unit;
        }
    }
}
