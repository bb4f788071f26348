/*
 * Shows a fill image whose amount is the given fraction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    public class CapacityBar : MonoBehaviour
    {
        public Image fill;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        // An empty capacity (0 of 0) shows full.
        public void SetValue(float value)
        {
            // Zero divided by zero in float math gives NaN, which is shown as 1.
            fill.fillAmount = float.IsNaN(value) ? 1f : value;
        }
    }
}
