// Stand-in only: puts the static state of the media stand-ins (microphone, queued raycast hits, GUI, ads, Android calls, webcam devices) back to its start.
namespace UnityEngine {
	public static class MediaState {
		public static void Reset() {
			Microphone.ResetState();
			Physics.ClearHits();
			GUI.ResetState();
			Advertisements.Advertisement.ResetState();
			AndroidJavaObject.Calls.Clear();
			WebCamTexture.devices = new WebCamDevice[0];
			Animation.DefaultClipLength = 1f;
			global::GoogleMobileAd.Reset();
			global::MNPopup.Shown.Clear();
			global::Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
		}
	}
}
