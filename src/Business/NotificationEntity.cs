/*
 * Plain data holder for a notification: message, display duration, type, creation time and a
 * count.
 */
using System;

namespace Assets.Scripts.Business
{
    public class NotificationEntity
    {
        public string Message { get; set; }
        public float Duration { get; set; }
        public NotificationType Type { get; set; }
        public DateTime CreationTime { get; set; }
        public int Count { get; set; }
    }
}
