using UnityEngine;

namespace zaltanix.idlecats
{
    /// <summary>A widget of a menu that shows and hides as the game's state says.</summary>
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

        /// <summary>Hides at once, as the menu opens.</summary>
        public void ForceHide()
        {
            Hide();
        }
    }
}
