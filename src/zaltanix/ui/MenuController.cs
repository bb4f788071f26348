/*
 * Tracks one main menu and a stack of popups. topMenu is the last popup, or the main menu when no
 * popup is open. Adding a popup takes focus from the old top, and removing one gives focus to the
 * new top.
 */
using System.Collections.Generic;

namespace zaltanix.ui
{
    public class MenuController
    {
        private BasicMenu _mainMenu;
        private readonly List<PopupMenu> _popups = new List<PopupMenu>();

        public BasicMenu topMenu
        {
            get { return _popups.Count > 0 ? _popups[_popups.Count - 1] : _mainMenu; }
        }

        public void ShowMainMenu(BasicMenu menu, bool animate)
        {
            if (_mainMenu != null && _mainMenu != menu)
            {
                if (animate) _mainMenu.Hide();
                else _mainMenu.HideNow();
            }
            _mainMenu = menu;
            menu.Show();
        }

        public void AddPopup(PopupMenu popup)
        {
            if (topMenu != null) topMenu.LoseFocus();
            // Removing first moves a popup that is already listed to the top instead of listing it
            // twice.
            _popups.Remove(popup);
            _popups.Add(popup);
        }

        public void RemovePopup(PopupMenu popup)
        {
            if (_popups.Remove(popup) && topMenu != null) topMenu.GetFocus();
        }
    }
}
