using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    /// <summary>A button of the game's UI, with its label and icon.</summary>
    public class BasicButton : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public Image icon;
    }
}
