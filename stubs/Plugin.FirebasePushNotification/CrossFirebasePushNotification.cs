// Stand-in for Plugin.FirebasePushNotification (the device's Firebase Cloud Messaging client).
// A caller plays the platform: RaiseTokenRefresh gives the device's token, RaiseNotificationReceived
// delivers a push with its data. Pushes received stay in Notifications until ClearAllNotifications.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) => Token = token;

        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) => Data = data;

        public IDictionary<string, object> Data { get; }
    }

    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);
    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);

    public class CrossFirebasePushNotification
    {
        public static CrossFirebasePushNotification Current { get; } = new CrossFirebasePushNotification();

        public string Token { get; private set; }

        // The data of each push received and not yet cleared.
        public List<IDictionary<string, object>> Notifications { get; } = new List<IDictionary<string, object>>();

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        public void ClearAllNotifications() => Notifications.Clear();

        public void RaiseTokenRefresh(string token)
        {
            Token = token;
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        }

        public void RaiseNotificationReceived(IDictionary<string, object> data)
        {
            Notifications.Add(data);
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }
    }
}
