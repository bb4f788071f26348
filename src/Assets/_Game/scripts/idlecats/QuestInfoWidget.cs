/*
 * Timed widget that sets its info text and then shows itself.
 */
using TMPro;

namespace zaltanix.idlecats
{
    public class QuestInfoWidget : TimedWidget
    {
        public TextMeshProUGUI infoLabel;

        public void ShowInfo(string info)
        {
            infoLabel.text = info;
            Show();
        }
    }
}
