// Stand-in for the UTNotifications plug-in: nothing is shown on a device; each scheduled
// notification is kept in Manager.Instance.Scheduled and printed to the console.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public sealed record ScheduledNotification(int TriggerInSeconds, string Title, string Text, int Id,
        IDictionary<string, string> UserData, string NotificationProfile, int BadgeNumber);

    public class Manager
    {
        public static Manager Instance { get; } = new Manager();

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            // Ignores all three arguments and always reports success, where the plug-in's
            // Initialize does its set-up and can return false.
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled.Add(new ScheduledNotification(triggerInSeconds, title, text, id, userData, notificationProfile, badgeNumber));
            Console.WriteLine("Notification scheduled in " + triggerInSeconds + "s: " + title + " - " + text + " (id " + id + ")");
        }
    }
}
