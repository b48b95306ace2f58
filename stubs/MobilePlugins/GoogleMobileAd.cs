// Stand-in for Stan's Assets' GoogleMobileAd (AdMob): no network; an interstitial is ready only when a test says so, banners load on the next step.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER, IAB_MRECT, IAB_BANNER, IAB_LEADERBOARD }

public interface GoogleMobileAdBanner
{
	int id { get; }
	bool IsLoaded { get; }
	bool ShowOnLoad { get; set; }
	event Action<GoogleMobileAdBanner> OnLoadedAction;
	void Show();
	void Hide();
}

public class AndroidADBanner : GoogleMobileAdBanner
{
	public int id { get; private set; }
	public TextAnchor anchor;
	public GADBannerSize size;
	public bool IsLoaded { get; private set; }
	public bool ShowOnLoad { get; set; } = true;
	public bool IsOnScreen, IsDestroyed;
	public event Action<GoogleMobileAdBanner> OnLoadedAction;

	public AndroidADBanner(int id, TextAnchor anchor, GADBannerSize size) {
		this.id = id; this.anchor = anchor; this.size = size;
	}

	public void Show() { if (IsLoaded && !IsDestroyed) IsOnScreen = true; }
	public void Hide() { IsOnScreen = false; }

	internal void Load() {
		if (IsLoaded || IsDestroyed) return;
		IsLoaded = true;
		if (ShowOnLoad) IsOnScreen = true;
		OnLoadedAction?.Invoke(this);
	}
}

public static class GoogleMobileAd
{
	public static bool IsInited { get; private set; }
	public static bool IsInterstitialReady { get; private set; }
	public static event Action OnInterstitialClosed;
	// Stand-in records: every banner created (destroyed ones keep IsDestroyed), interstitial loads requested and shows.
	public static List<AndroidADBanner> Banners = new List<AndroidADBanner>();
	public static int InterstitialLoads, InterstitialShows;
	static bool mShowWhenLoaded;
	static GoogleMobileAdLoader mLoader;

	public static void Init() { IsInited = true; }

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		var b = new AndroidADBanner(Banners.Count + 1, anchor, size);
		Banners.Add(b);
		if (mLoader == null) {
			var go = new GameObject("GoogleMobileAdLoader");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			mLoader = go.AddComponent<GoogleMobileAdLoader>();
		}
		return b;
	}

	public static void DestroyBanner(int id) {
		var b = Banners.Find(x => x.id == id);
		if (b == null) return;
		b.IsDestroyed = true;
		b.IsOnScreen = false;
	}

	public static void LoadInterstitialAd() { InterstitialLoads++; }

	// Loads and shows the interstitial as soon as it is loaded.
	public static void StartInterstitialAd() {
		LoadInterstitialAd();
		if (IsInterstitialReady) ShowInterstitialAd(); else mShowWhenLoaded = true;
	}

	// The user sees the ad and closes it at once.
	public static void ShowInterstitialAd() {
		if (!IsInterstitialReady) return;
		IsInterstitialReady = false;
		mShowWhenLoaded = false;
		InterstitialShows++;
		OnInterstitialClosed?.Invoke();
	}

	// Stand-in only: the SDK reports an interstitial loaded (true) or none available (false).
	public static void SetInterstitialReady(bool ready) {
		IsInterstitialReady = ready;
		if (ready && mShowWhenLoaded) ShowInterstitialAd();
	}

	// Stand-in only: forgets every banner, interstitial state, count and OnInterstitialClosed handler.
	public static void Reset() {
		IsInited = IsInterstitialReady = mShowWhenLoaded = false;
		OnInterstitialClosed = null;
		Banners.Clear();
		InterstitialLoads = InterstitialShows = 0;
	}

	internal static void LoadPendingBanners() {
		foreach (var b in Banners.ToArray()) b.Load();
	}
}

internal class GoogleMobileAdLoader : MonoBehaviour
{
	void Update() { GoogleMobileAd.LoadPendingBanners(); }
}
