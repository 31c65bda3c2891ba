/*
 * Local notification scheduler. No push service exists on this machine, so a scheduled notification
 * is recorded (one per id: a new one with the same id replaces it) and logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.cyvonex.Client.Notifications
{
    public class NotificationServiceProvider
    {
        public class ScheduledNotification
        {
            public int Id { get; set; }
            public DateTime FireTime { get; set; }
            public string Title { get; set; }
            public string Message { get; set; }
        }

        private static NotificationServiceProvider _instance;

        private readonly List<ScheduledNotification> _scheduled = new List<ScheduledNotification>();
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
            _scheduled.RemoveAll(n => n.Id == id);
            _scheduled.Add(new ScheduledNotification { Id = id, FireTime = fireTime, Title = title, Message = message });
            Debug.Log("Notification " + id + " scheduled for " + fireTime.ToString("u") + ": " + title + " - " + message);
        }
    }
}
