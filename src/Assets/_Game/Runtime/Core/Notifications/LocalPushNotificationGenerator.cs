/*
 * Defines how pending local notifications are produced and the record that describes each one. A
 * subclass builds the array in GenerateNotifications; each PendingNotification holds a title,
 * subtitle, ticker, trackingType, delay, id and repeat flag, all set by its constructor and kept
 * in public fields.
 */
namespace zaltanix.localpushnotification
{
    // Gives the notifications to schedule when the game goes to the background.
    public abstract class LocalPushNotificationGenerator
    {
        public abstract PendingNotification[] GenerateNotifications();
    }

    public class PendingNotification
    {
        public string title;
        public string subtitle;
        public string ticker;
        public string trackingType;
        public double delay;
        public int id;
        public bool repeat;

        public PendingNotification(string title, string subtitle, string ticker, string trackingType, double delay, int id, bool repeat)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.ticker = ticker;
            this.trackingType = trackingType;
            this.delay = delay;
            this.id = id;
            this.repeat = repeat;
        }
    }
}
