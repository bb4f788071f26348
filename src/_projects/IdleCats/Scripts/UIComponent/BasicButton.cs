using TMPro;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    /// <summary>A button of the game's UI, with its label and icon.</summary>
    public class BasicButton : Button
    {
        public TextMeshProUGUI label;
        public Image icon;
    }
}
