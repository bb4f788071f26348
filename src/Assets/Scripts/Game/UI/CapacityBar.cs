using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlecats
{
    /// <summary>How full a capacity is (crops' plants, vehicles' fruits), as a bar's fill.</summary>
    public class CapacityBar : MonoBehaviour
    {
        public Image fill;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>The used share, 0 to 1; an empty capacity shows full.</summary>
        public void SetValue(float value)
        {
            fill.fillAmount = float.IsNaN(value) ? 1f : value;
        }
    }
}
