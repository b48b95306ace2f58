/*
 * Shows one Google Mobile Ads smart banner at the top or bottom center and lets other scripts hide
 * or show it through the static instace. The banner is created without auto-show. Its load
 * callback applies whichever visibility was last requested and deactivates _buttonads. OnDestroy
 * destroys the banner by id.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class AdsControl : MonoBehaviour {

	public static AdsControl instace;

	public GameObject _buttonads;

	private GoogleMobileAdBanner bannerView;

	public bool is_Banner = true;

	public bool is_Top_bannner = true;

	/// <summary>
	/// Holds the last visibility set by ShowBanner or HideBanner. Those calls only reach a loaded
	/// banner, so OnBannerLoadedAction applies this flag when loading finishes.
	/// </summary>
	bool BannerIsLoad = true;

	void Awake(){
		instace = this;
		if(!GoogleMobileAd.IsInited)
		{
			GoogleMobileAd.Init();
		}
	}

	void Start () {
		InitBanner();
		_buttonads.SetActive(true);
		// _buttonads is visible from the start, but its collider is off until WaitToShowBehaviour
		// runs five seconds later.
		_buttonads.GetComponent<BoxCollider>().enabled = false;
		Invoke("WaitToShowBehaviour", 5f);
	}
	void WaitToShowBehaviour()
	{
		_buttonads.GetComponent<BoxCollider>().enabled = true;
	}
	void InitBanner()
	{
		if(is_Banner)
		{
			if(is_Top_bannner)
			{
				bannerView = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
			}
			else
			{
				bannerView = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
			}

			bannerView.OnLoadedAction += OnBannerLoadedAction;
			// Display is left to OnBannerLoadedAction, so a HideBanner call made while the banner
			// is loading still takes effect.
			bannerView.ShowOnLoad = false;
		}
	}
	private void OnBannerLoadedAction(GoogleMobileAdBanner banner)
	{
		// The handler unsubscribes itself, so it runs for the first load only.
		banner.OnLoadedAction -= OnBannerLoadedAction;
		if(BannerIsLoad)
		{
			banner.Show();
		}
		else
		{
			banner.Hide();
		}
		_buttonads.SetActive(false);
	}
	public void HideBanner()
	{
		if(is_Banner)
		{
			BannerIsLoad = false;
			if(bannerView != null && bannerView.IsLoaded)
			{
				bannerView.Hide();
			}
		}
	}
	public void ShowBanner()
	{
		if(is_Banner)
		{
			BannerIsLoad = true;
			if(bannerView != null && bannerView.IsLoaded)
			{
				bannerView.Show();
			}
		}
	}

	public void OnDestroy()
	{
		if(is_Banner)
		{
			if(bannerView != null)
			{
				GoogleMobileAd.DestroyBanner(bannerView.id);
				bannerView = null;
			}
		}
	}
}
