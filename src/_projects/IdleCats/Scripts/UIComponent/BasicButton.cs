/*
 * A Unity UI button that also carries a text label and an icon for callers to set.
 */
using TMPro;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    public class BasicButton : Button
    {
        public TextMeshProUGUI label;
        public Image icon;
    }
}
