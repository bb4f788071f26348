using UnityEngine;

namespace zaltanix.idlecats
{
    /// <summary>A button with a check mark, shown while it is selected.</summary>
    public class CheckboxButton : BasicButton
    {
        public GameObject checkmark;

        public void Select()
        {
            checkmark.SetActive(true);
        }

        public void Deselect()
        {
            checkmark.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
