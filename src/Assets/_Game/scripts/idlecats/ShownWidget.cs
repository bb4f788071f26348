using UnityEngine;

namespace zaltanix.idlecats
{
    /// <summary>A widget of a menu that shows and hides as the game's state says.</summary>
    public class ShownWidget : MonoBehaviour
    {
        public bool isShown { get; private set; }

        public virtual void Show()
        {
            isShown = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (isShown) ForceHide();
        }

        public virtual void ForceHide()
        {
            isShown = false;
            gameObject.SetActive(false);
        }
    }
}
