/*
 * A timed widget that shows a money amount as the number ToLongUnit returns, followed by its unit
 * suffix.
 */
using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlecats
{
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
