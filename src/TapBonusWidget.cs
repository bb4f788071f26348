/*
 * Tracks whether a tap bonus panel is shown and keeps its GameObject active to match; Show and
 * Hide skip calls that would not change the state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    public class TapBonusWidget : MonoBehaviour
    {
        public bool isShown
        {
            get;
            private set;
        }

        public Image icon;
        public TextMeshProUGUI tapBonusLabel;
        public Slider resistanceBar;
        public Image fillBar;

        public void Show()
        {
            if (isShown)
                return;

            isShown = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!isShown)
                return;

            ForceHide();
        }

        /// <summary>
        /// Skips the isShown guard, so it deactivates the object even if the flag and active state
        /// have drifted apart.
        /// </summary>
        public void ForceHide()
        {
            isShown = false;
            gameObject.SetActive(false);
        }
    }
}
