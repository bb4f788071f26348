// Stand-in for DoozyUI's UIManager: a notification is printed and recorded, not shown. Not Doozy
// Entertainment's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public static class UIManager
    {
        public sealed class Notification
        {
            public string notificationName;
            public float lifetime;
            public string title;
            public string message;
        }

        static UIManager() { Host.resetting += () => notifications.Clear(); }

        public static readonly List<Notification> notifications = new List<Notification>();

        /// <summary>
        /// addToNotificationQueue is ignored: each notification is recorded at once, with no queue
        /// as in DoozyUI.
        /// </summary>
        public static void ShowNotification(string notificationName, float lifetime, bool addToNotificationQueue, string title, string message)
        {
            notifications.Add(new Notification
            {
                notificationName = notificationName,
                lifetime = lifetime,
                title = title,
                message = message
            });
            Console.WriteLine("[DoozyUI] Notification " + notificationName + ": " + title + (string.IsNullOrEmpty(title) ? "" : " - ") + message);
        }
    }
}
