/*
 * Local notification scheduler. No push service exists on this machine, so a scheduled notification
 * is only logged.
 */
using System;
using UnityEngine;

namespace com.cyvonex.Client.Notifications
{
    public class NotificationServiceProvider
    {
        private static NotificationServiceProvider _instance;

        /// <summary>
        /// Ids for notifications scheduled by delay: the first gets 1000, the next 1001, because
        /// the post-increment hands out the value before raising it.
        /// </summary>
        private int _nextId = 1000;

        public static NotificationServiceProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NotificationServiceProvider();
                }
                return _instance;
            }
        }

        public void ScheduleNotification(int delaySeconds, string title, string message)
        {
            ScheduleNotification(DateTime.Now.AddSeconds(delaySeconds), title, message, _nextId++);
        }

        public void ScheduleNotification(DateTime fireTime, string title, string message, int id)
        {
            // The "u" format writes a trailing Z but does not convert the time, so a DateTime.Now
            // value is printed as local time.
            Debug.Log("Notification " + id + " scheduled for " + fireTime.ToString("u") + ": " + title + " - " + message);
        }
    }
}
