/*
 * Base widget, shown and hidden by toggling its GameObject active. Only Show is virtual, and
 * ForceHide simply calls Hide.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
    public class ShownWidget : MonoBehaviour
    {
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ForceHide()
        {
            Hide();
        }
    }
}
