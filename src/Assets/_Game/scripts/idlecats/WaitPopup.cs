/*
 * Popup whose description label is set through SetDescriptionText.
 */
using TMPro;

namespace zaltanix.idlecats
{
    public class WaitPopup : IdleCatsBasicPopup
    {
        public TextMeshProUGUI descriptionLabel;

        public void SetDescriptionText(string text)
        {
            descriptionLabel.text = text;
        }
    }
}
