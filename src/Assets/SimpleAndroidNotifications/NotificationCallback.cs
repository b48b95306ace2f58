namespace Assets.SimpleAndroidNotifications {
	/// <summary>
	/// Plain data holder with public fields and no logic.
	/// </summary>
	public class NotificationCallback {
		/// <summary>
		/// Notification Id.
		/// </summary>
		public int Id;

		/// <summary>
		/// Data string, that is set in notification content.
		/// </summary>
		public string Data;
	}
}
