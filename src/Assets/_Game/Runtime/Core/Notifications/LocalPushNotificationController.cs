/*
 * Connects the injected notification generator to the device notification API, driven only by app
 * pause events.
 */
using LocalNotifications;
using UnityEngine;
using Zenject;

namespace zaltanix.localpushnotification
{
    // On pause schedules the generator's notifications on the device; on resume cancels them, the player being back.
    public class LocalPushNotificationController : MonoBehaviour
    {
        [Inject]
        private LocalPushNotificationGenerator _generator;

        private void OnApplicationPause(bool paused)
        {
            // Runs on both pause and resume, so a pause never adds new notifications on top of
            // those from an earlier pause.
            DeviceNotifications.CancelAll();
            if (!paused)
                return;

            PendingNotification[] notifications = _generator.GenerateNotifications();
            // A null list from the generator schedules nothing.
            if (notifications == null)
                return;

            foreach (PendingNotification n in notifications)
            {
                // Entries without a positive delay are dropped.
                if (n.delay > 0)
                {
                    // The subtitle becomes the body text, and the tracking type is passed as the
                    // notification data.
                    DeviceNotifications.Schedule(new DeviceNotification { id = n.id, title = n.title, text = n.subtitle, ticker = n.ticker,
                                                                          data = n.trackingType, delaySeconds = n.delay, repeat = n.repeat });
                }
            }
        }
    }
}
