/*
 * Handles game events by name. Only "Notification" shows a DoozyUI notification with a five-second
 * lifetime; any other name does nothing.
 */
using DoozyUI;
using UnityEngine;

namespace zaltanix.game.ui
{
    public class UINotificationController : MonoBehaviour
    {
        public void OnGameEvent(string gameEvent)
        {
            switch(gameEvent)
            {
                case "Notification":
                    UIManager.ShowNotification("Notification", 5f, true, string.Empty, "Quick notification \n 5 seconds lifetime");
                    break;
            }
        }
    }
}
