/*
 * Android notification backend: each text is sent through NotificationManager after the given
 * delay, with a fixed title, the app icon and a cat icon.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using System;

public class AndroidNotificationImpl : BaseNotificationImpl
{
    public override void Schedule(string text, float secondsToFire)
    {
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(secondsToFire), "Pet Picnic", text, Color.clear, NotificationIcon.Cat);
    }

    public override void CancelAll()
    {
        NotificationManager.CancelAll();
    }
}
