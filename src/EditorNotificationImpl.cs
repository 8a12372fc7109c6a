/*
 * Notification backend that only logs scheduling and cancelling to the console and posts no real
 * notification.
 */
using UnityEngine;
public class EditorNotificationImpl : BaseNotificationImpl
{
    public override void Schedule(string text, float secondsToFire)
    {
        Debug.Log("Notification Scheduled: Text " + text + " >> Fire in " + secondsToFire);
    }

    public override void CancelAll()
    {
        Debug.Log("Notifications Cancelled");
    }
}
