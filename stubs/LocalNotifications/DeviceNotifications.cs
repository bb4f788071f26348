// Stand-in for the device's local notifications: scheduling records and prints the notification (a
// negative id gets the next free one), cancelling clears the records. Not the device's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalNotifications
{
    public class DeviceNotification
    {
        public int id;
        public string title;
        public string text;
        public string ticker;
        public string data;
        public double delaySeconds;
        public bool repeat;
    }

    public static class DeviceNotifications
    {
        public static readonly List<DeviceNotification> scheduled = new List<DeviceNotification>();
        private static int _lastId;

        static DeviceNotifications() { Host.resetting += CancelAll; }

        public static int Schedule(DeviceNotification notification)
        {
            if (notification.id < 0) notification.id = ++_lastId;
            scheduled.Add(notification);
            Console.WriteLine("Notification " + notification.id + " in " + notification.delaySeconds + "s: " + notification.title + " - " + notification.text);
            return notification.id;
        }

        public static void CancelAll() { scheduled.Clear(); }
    }
}
