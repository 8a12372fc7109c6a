using System;
using System.Linq;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Notification parameters class. Fill it to create notification
    /// </summary>
    public class NotificationParams
    {
        /// <summary>
        /// Required unique ID value
        /// </summary>
        public int Id;
        /// <summary>
        /// Required delay before notification appear
        /// </summary>
        public TimeSpan Delay;
        /// <summary>
        /// Required title of notification
        /// </summary>
        public string Title;
        /// <summary>
        /// Required message
        /// </summary>
        public string Message;
        /// <summary>
        /// Ticker text. If not filled then displayed text is Message plus Title.
        /// </summary>
        public string Ticker;
        /// <summary>
        /// Sound after notification(turned On by default)
        /// </summary>
        public bool Sound = true;
        /// <summary>
        /// Notification vibration(turned On by default)
        /// </summary>
        public bool Vibrate = true;
        /// <summary>
        /// Notification light(turned On by default)
        /// </summary>
        public bool Light = true;
        /// <summary>
        /// Small in-status icon. Name icon in native/res/(drawable, drawable-hdpi, and etc.) without extension.
        /// </summary>
        public NotificationIcon SmallIcon;
        /// <summary>
        /// Small icon color
        /// </summary>
        public Color SmallIconColor;
        /// <summary>
        /// Large icon. PNG or JPEG sprite inside a square from Unity editor.
        /// </summary>
        public string LargeIcon;
    }
}
