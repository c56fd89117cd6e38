/*
 * Declares notification setup, scheduling that returns an int, receiving by title and message, and
 * a NotificationReceived event.
 */
using System;

namespace Garsania.Interfaces
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        int ScheduleNotification(string title, string message);
        void ReceiveNotification(string title, string message);
    }
}
