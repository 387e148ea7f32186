// Stand-in for the outside notifications package UTNotifications, written from its caller here
// (NotificationManager). The phone's notification centre prints what is scheduled or cancelled. The host
// names the notification that launched the app in Manager.LaunchNotification before start; Initialize
// then raises OnInitialized and OnNotificationClicked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public readonly string notificationProfile;
        public IDictionary<string, string> userData { get; }

        public ReceivedNotification(string notificationProfile) { this.notificationProfile = notificationProfile; }
    }

    public class Manager : MonoBehaviour
    {
        private static Manager s_Instance;
        private static bool s_Enabled = true;

        /// <summary>Host: the notification the player tapped to start the app (used once).</summary>
        public static ReceivedNotification LaunchNotification { get; set; }

        public event Action OnInitialized;
        public event Action<ReceivedNotification> OnNotificationClicked;

        /// <summary>The app's link to the phone, made on first use and kept across scenes.</summary>
        public static Manager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("UTNotificationsManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<Manager>();
                }
                return s_Instance;
            }
        }

        public bool Initialize()
        {
            OnInitialized?.Invoke();
            var launch = LaunchNotification;
            LaunchNotification = null;
            if (launch != null) OnNotificationClicked?.Invoke(launch);
            return true;
        }

        public bool NotificationsAllowed() => true;
        public bool NotificationsEnabled() => s_Enabled;
        public void SetNotificationsEnabled(bool enabled) => s_Enabled = enabled;

        public void ScheduleNotificationRepeating(int triggerInSeconds, int intervalSeconds, string title, string text, int id,
            IDictionary<string, string> userData, string notificationProfile)
        {
            Console.WriteLine("Notification: scheduled id=" + id + " first=" + triggerInSeconds + "s every=" + intervalSeconds + "s title=" + title);
        }

        public void CancelNotification(int id)
        {
            Console.WriteLine("Notification: cancelled id=" + id);
        }
    }
}
