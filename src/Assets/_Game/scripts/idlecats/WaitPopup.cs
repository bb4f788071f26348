using TMPro;

namespace zaltanix.idlecats
{
    /// <summary>Tells the player to wait while a purchase goes through.</summary>
    public class WaitPopup : IdleCatsBasicPopup
    {
        public TextMeshProUGUI descriptionLabel;

        public void SetDescriptionText(string text)
        {
            descriptionLabel.text = text;
        }
    }
}
