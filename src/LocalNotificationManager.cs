/*
 * Singleton that schedules every notification listed in NotificationData when the app is paused.
 * It cancels them all at startup, on resume and on quit, so they only fire while the game is in
 * the background.
 */
using UnityEngine;
using Misavan;

public class LocalNotificationManager : Singleton<LocalNotificationManager>
{
    private BaseNotificationImpl impl;
    private NotificationData data;

    protected override void Awake()
    {
        base.Awake();

        impl = BaseNotificationImpl.GetImpl();
        impl.CancelAll();

        data = Resources.Load<NotificationData>("Notifications/NotificationData");
    }

    private void OnApplicationPause(bool isPaused)
    {
        if(isPaused)
            ScheduleNotifications();
        else
            impl.CancelAll();
    }

    private void OnApplicationQuit()
    {
        impl.CancelAll();
    }

    private void ScheduleNotifications()
    {
        foreach (var notification in data.notifications)
            impl.Schedule(notification.text, notification.secondsToFire);
    }
}
