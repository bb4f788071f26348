using TMPro;

namespace zaltanix.idlecats
{
    /// <summary>A short message beside the quest button, shown for a while.</summary>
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
