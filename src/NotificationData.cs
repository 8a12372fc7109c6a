/*
 * Asset listing local notifications, each with an id, a text and a delay in seconds.
 * LocalNotificationManager loads it from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "NotificationData", fileName = "NotificationData.asset")]
public class NotificationData : ScriptableObject
{
    [System.Serializable]
    public class Notification
    {
        public string id;
        public string text;
        public float secondsToFire;
    }

    public List<Notification> notifications;
}
