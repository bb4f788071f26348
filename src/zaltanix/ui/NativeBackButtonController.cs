/*
 * Each frame, Zenject's Tick checks for the Escape key, which Unity reports for Android's back
 * button, and passes it to the top menu. ShowQuitAlert posts a quit-dialog event through the bus
 * the last constructed instance stored statically, so an instance must exist first.
 */
using UnityEngine;
using Zaltanix.Messaging;
using Zenject;
using zaltanix.ui.events;

namespace zaltanix.ui
{
    public class NativeBackButtonController : ITickable
    {
        private static IMessageBus _messageBus;
        private readonly MenuController _menuController;

        public NativeBackButtonController(MenuController menuController, IMessageBus messageBus)
        {
            _menuController = menuController;
            _messageBus = messageBus;
        }

        public void Tick()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && _menuController.topMenu != null)
                _menuController.topMenu.OnNativeBackButtonClick();
        }

        public static void ShowQuitAlert()
        {
            _messageBus.Notify<EventShowQuitDialog>(new EventShowQuitDialog());
        }
    }
}
