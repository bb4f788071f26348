/*
 * A button whose checked look is just its checkmark object being active, toggled by Select and
 * Deselect; Show activates the button itself.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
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
