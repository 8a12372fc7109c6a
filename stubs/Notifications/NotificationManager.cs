// Stand-in for the SimpleAndroidNotifications plug-in's NotificationManager: no device is
// reached; scheduled notifications are kept as NotificationParams and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		private static readonly List<NotificationParams> scheduled = new List<NotificationParams>();

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			var notification = new NotificationParams
			{
				Id = scheduled.Count + 1,
				Delay = delay,
				Title = title,
				Message = message,
				SmallIcon = smallIcon,
				SmallIconColor = smallIconColor
			};
			scheduled.Add(notification);
			Debug.Log("Notification " + notification.Id + " scheduled in " + delay.TotalSeconds + "s: " + title + " - " + message);
			return notification.Id;
		}

		public static void CancelAll()
		{
			Debug.Log("Notifications cancelled: " + scheduled.Count);
			scheduled.Clear();
		}
	}
}
