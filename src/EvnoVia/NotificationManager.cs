/*
 * Schedules and cancels repeating local notifications through the UTNotifications Manager, using
 * remote settings and the table loaded by NotificationDAO. Awake hooks the Manager's initialized
 * and clicked events and RemoteSettings.Updated, so HandleRemoteSettings runs after initialization
 * and after every settings update. That method turns notifications on or off and schedules or
 * cancels the guide intro notification according to story progress. The player session's
 * CurrentlySet map records at most one scheduled code per profile, and cancellation checks it
 * before calling the Manager. A clicked notification is kept so that the launch properties and a
 * start-up analytics event can report it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static EvnoVia.PlayerSessionDAO;
using UnityEngine;
using UnityEngine.Analytics;
using UTNotifications;

namespace EvnoVia
{
    /// <summary>
    ///     Management of notifications asking the user to use the app.
    ///     This is really designed to be used sparingly and only with an explicit desire of
    ///     the player (i.e. the guide said he'd remind them next week).
    /// </summary>
    public class NotificationManager : Singleton<NotificationManager>
    {
        /// <summary>
        /// Fallback delay and interval when no remote setting supplies one: 86400 seconds.
        /// </summary>
        private const int SecondsInADay = 24 * 60 * 60;
        private const string GuideProfile = "guide";
        private const string IntroNotificationCode = "intro";
        private const string UserDataProfile = "profile";
        /// <summary>
        /// Keys in the user data attached to each scheduled notification. LaunchCode reads the code
        /// back from a clicked notification.
        /// </summary>
        private const string UserDataCode = "code";
        private const string UserDataDateTimeSet = "dateTimeSet";

        private const string EnableNotificationsName = "EnableNotifications";
        private const string DebugEnableNotificationsName = "DebugEnableNotifications";
        /// <summary>
        /// Base names for remote setting keys. SetNotification appends "-default", "-profile" or
        /// "-profile-code" to them.
        /// </summary>
        private const string WaitSecondsSettingNameBase = "NotificationFirstSeconds";
        private const string IntervalSecondsSettingNameBase = "NotificationIntervalSeconds";
        private const string DebugWaitSecondsSettingNameBase = "DebugNotificationFirstSeconds";
        private const string DebugIntervalSecondsSettingNameBase = "DebugNotificationIntervalSeconds";

        /// <summary>
        /// Set by HandleNotificationClicked and null until a click is received.
        /// </summary>
        private ReceivedNotification m_notificationClicked;

        public static NotificationsDAO DAO
        {
            get { return ApplicationManager.Instance.PlayerSessionDAO.Notifications; }
        }

        public bool WasLaunchedFromNotification
        {
            get { return m_notificationClicked != null; }
        }

        public string LaunchProfile
        {
            get
            {
                if (m_notificationClicked != null)
                {
                    return m_notificationClicked.notificationProfile;
                }
                // With no click, the launch profile defaults to the guide profile.
                return GuideProfile;
            }
        }

        public string LaunchCode
        {
            get
            {
                string result;
                if (m_notificationClicked != null && m_notificationClicked.userData != null &&
                    m_notificationClicked.userData.TryGetValue(UserDataCode, out result) &&
                    !string.IsNullOrEmpty(result))
                {
                    return result;
                }

                // Returns an empty string rather than null when there is no click, no user data or
                // an empty code.
                return string.Empty;
            }
        }

        /// <summary>
        /// Both properties report false while Manager.Instance is null.
        /// </summary>
        public bool NotificationsAllowed { get { return Manager.Instance?.NotificationsAllowed() ?? false; } }
        public bool NotificationsEnabled { get { return Manager.Instance?.NotificationsEnabled() ?? false; } }

        protected void Awake()
        {
            // An instance that fails to register as the singleton skips all setup, so the events
            // are not subscribed twice.
            if (!RegisterSingleton())
            {
                return;
            }

            DontDestroyOnLoad(gameObject);
            Manager.Instance.OnInitialized += HandleNotificationManagerInitialized;
            Manager.Instance.OnNotificationClicked += HandleNotificationClicked;
            // Handlers are attached before Initialize so that events raised during initialization
            // are not missed.
            Manager.Instance.Initialize();

            RemoteSettings.Updated += HandleRemoteSettings;
        }

        void Start ()
        {
            // Only a click recorded before Start sends the analytics event.
            if (m_notificationClicked != null)
            {
                var analyticsAttributes = new Dictionary<string, object>
                {
                    { "Profile", m_notificationClicked.notificationProfile },
                };
                Analytics.CustomEvent("Notification clicked", analyticsAttributes);
            }
        }

        private void HandleNotificationClicked (ReceivedNotification notification)
        {
            m_notificationClicked = notification;
        }

        private void HandleNotificationManagerInitialized ()
        {
            HandleRemoteSettings();
        }

        private void HandleRemoteSettings ()
        {
            var isEnabled = IsEnabled ();
            Manager.Instance.SetNotificationsEnabled (isEnabled);
            if (!isEnabled) {
                // Disabling cancels every configured profile that is recorded as set.
                CancelAllNotifications ();
                return;
            }
            // The intro is scheduled only when no guide notification is recorded and the intro is
            // incomplete, so a guide notification with another code blocks it.
            if (!DAO.CurrentlySet.ContainsKey (GuideProfile) && !StoryManager.DAO.isIntroComplete) {
                SetIntroNotification ();
            }
            if (StoryManager.DAO.isIntroComplete) {
                // Cancels only if the guide profile's recorded code is the intro code.
                CancelNotification (GuideProfile, IntroNotificationCode);
            }
        }

        private bool IsEnabled ()
        {
            var isEnabled = RemoteSettings.GetBool (EnableNotificationsName);
            // With the debug cheat on, the debug key overrides the normal setting and falls back
            // to the normal value when it is absent.
            if (Cheats.ForceDebugNotifications) {
                isEnabled = RemoteSettings.GetBool (DebugEnableNotificationsName, isEnabled);
            }
            return isEnabled;
        }

        public void SetIntroNotification ()
        {
            SetNotification (GuideProfile, IntroNotificationCode);
        }

        public void CancelAllNotifications()
        {
            // Iterates every configured profile. CancelNotification returns early for profiles not
            // in CurrentlySet.
            foreach (var profile in ApplicationManager.Instance.NotificationDAO.NotificationConfig.Keys)
            {
                CancelNotification(profile);
            }
        }

        internal void CancelNotification(string notificationProfile, string notificationCode)
        {
            string currentCode;
            // Codes compare ignoring case. A different recorded code stays scheduled.
            if (!DAO.CurrentlySet.TryGetValue(notificationProfile, out currentCode) || !string.Equals(currentCode, notificationCode, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            CancelNotification(notificationProfile);
        }

        public void CancelNotification(string notificationProfile)
        {
            // The profile is removed from CurrentlySet first. If the profile has no configuration
            // or no entries, it is still removed, but the Manager is not called.
            if (!DAO.CurrentlySet.Remove(notificationProfile))
            {
                return;
            }

            IDictionary<string, NotificationDetails> profileDetails;
            if (ApplicationManager.Instance.NotificationDAO.NotificationConfig.TryGetValue(notificationProfile, out profileDetails))
            {
                // Only one Id goes to the Manager: that of the first details entry in the
                // profile's table.
                var anyNotification = profileDetails.Values.FirstOrDefault();
                if (anyNotification != null)
                {
					Debug.Log(string.Format ("Cancelling notification {0}", notificationProfile));
                    Manager.Instance.CancelNotification(anyNotification.Id);
                }
            }
        }

        private bool TryGetNotificationDetails(string notificationProfile, string notificationCode, out NotificationDetails notificationDetails)
        {
            notificationDetails = null;
            IDictionary<string, NotificationDetails> codesForProfile;
            // Both lookups must succeed. Otherwise the method returns false and details stays
            // null.
            return ApplicationManager.Instance.NotificationDAO.NotificationConfig.TryGetValue(notificationProfile, out codesForProfile) &&
                codesForProfile.TryGetValue(notificationCode, out notificationDetails);
        }

        internal void SetNotification(string notificationProfile, string notificationCode)
        {
            // When notifications are disabled, nothing is recorded or scheduled.
            if (!IsEnabled()) {
                return;
            }
            NotificationDetails details;
            // An unknown profile or code is ignored without scheduling.
            if (TryGetNotificationDetails(notificationProfile, notificationCode, out details))
            {
                // The timestamp uses the invariant sortable "s" pattern, so it reads the same
                // under any culture.
                var userData = new Dictionary<string, string>
                {
                    { UserDataCode, notificationCode },
                    { UserDataDateTimeSet, DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture) },
                };

                // Each lookup takes the previous value as its default, so the most specific key
                // wins. For profile "guide" and code "intro", NotificationFirstSeconds-default is
                // read first, then NotificationFirstSeconds-guide, then
                // NotificationFirstSeconds-guide-intro. With all three absent, the delay is 86400.
                var firstTimeToLaunch = RemoteSettings.GetInt (string.Format ("{0}-default", WaitSecondsSettingNameBase), SecondsInADay);
                firstTimeToLaunch = RemoteSettings.GetInt (string.Format ("{0}-{1}", WaitSecondsSettingNameBase, notificationProfile),
                    firstTimeToLaunch);
                firstTimeToLaunch = RemoteSettings.GetInt (string.Format ("{0}-{1}-{2}", WaitSecondsSettingNameBase, notificationProfile, notificationCode),
                    firstTimeToLaunch);
                if (Cheats.ForceDebugNotifications) {
                    // The debug chain restarts from 86400 instead of the normal result, so normal
                    // settings do not carry into debug mode.
                    firstTimeToLaunch = RemoteSettings.GetInt (string.Format ("{0}-default", DebugWaitSecondsSettingNameBase), SecondsInADay);
                    firstTimeToLaunch = RemoteSettings.GetInt (string.Format ("{0}-{1}", DebugWaitSecondsSettingNameBase, notificationProfile),
                        firstTimeToLaunch);
                    firstTimeToLaunch = RemoteSettings.GetInt (string.Format ("{0}-{1}-{2}", DebugWaitSecondsSettingNameBase, notificationProfile, notificationCode),
                        firstTimeToLaunch);
                }

                // The repeat interval resolves through the same three-level chain as the first
                // delay.
                var repeatTime = RemoteSettings.GetInt (string.Format ("{0}-default", IntervalSecondsSettingNameBase), SecondsInADay);
                repeatTime = RemoteSettings.GetInt (string.Format ("{0}-{1}", IntervalSecondsSettingNameBase, notificationProfile),
                    repeatTime);
                repeatTime = RemoteSettings.GetInt (string.Format ("{0}-{1}-{2}", IntervalSecondsSettingNameBase, notificationProfile, notificationCode),
                    repeatTime);
                if (Cheats.ForceDebugNotifications) {
                    repeatTime = RemoteSettings.GetInt (string.Format ("{0}-default", DebugIntervalSecondsSettingNameBase), SecondsInADay);
                    repeatTime = RemoteSettings.GetInt (string.Format ("{0}-{1}", DebugIntervalSecondsSettingNameBase, notificationProfile),
                        repeatTime);
                    repeatTime = RemoteSettings.GetInt (string.Format ("{0}-{1}-{2}", DebugIntervalSecondsSettingNameBase, notificationProfile, notificationCode),
                        repeatTime);
                }

                // Replaces any earlier code recorded for this profile before scheduling.
                DAO.CurrentlySet[notificationProfile] = notificationCode;
                // The Manager receives the profile in lower case, while the CurrentlySet key keeps
                // its original case.
                Manager.Instance.ScheduleNotificationRepeating(firstTimeToLaunch, repeatTime,
                    details.Title, details.Text, details.Id, userData, notificationProfile.ToLowerInvariant());
            }
        }
    }
}
