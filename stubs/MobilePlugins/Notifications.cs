// Stand-in for Simple Android Notifications' NotificationManager (nothing is posted; scheduled notifications are recorded).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title, Message;
		public Color SmallIconColor;
		public NotificationIcon SmallIcon;
	}

	public static class NotificationManager
	{
		// Stand-in record: the notifications scheduled and not cancelled.
		public static List<NotificationParams> Scheduled = new List<NotificationParams>();
		static int mLastId;

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = 0) {
			var n = new NotificationParams { Id = ++mLastId, Delay = delay, Title = title, Message = message, SmallIconColor = smallIconColor, SmallIcon = smallIcon };
			Scheduled.Add(n);
			return n.Id;
		}

		public static void CancelAll() {
			Scheduled.Clear();
		}
	}
}
