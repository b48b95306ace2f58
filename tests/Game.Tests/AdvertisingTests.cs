using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DAL;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia.CrossPromo;
using Xunit;

namespace Game.Tests
{
	public class AdvertisingTests : GameTest
	{
		/// <summary>
		/// The most recently created banner; LINQ's Last throws if no banner has been made yet, so
		/// it is read only after a Step.
		/// </summary>
		static AndroidADBanner Banner => GoogleMobileAd.Banners.Last();

		/// <summary>
		/// The button object gets a BoxCollider because the banner test checks that the collider is
		/// disabled at first and enabled later; top picks the anchor, UpperCenter when true and
		/// LowerCenter when false.
		/// </summary>
		static AdsControl Ads(bool top = true)
		{
			var ads = Add<AdsControl>("AdsControl");
			ads._buttonads = new GameObject("ButtonAds");
			ads._buttonads.AddComponent<BoxCollider>();
			ads.is_Top_bannner = top;
			return ads;
		}

		// ---- 1. Banner and interstitials ----

		[Fact]
		public void BannerShowsOnLoadAndPanelsHideIt()
		{
			var ads = Ads();
			Add<UnityAdsControl>("UnityAds");
			var show = Add<UIGameShow>("GameShow");
			// Empty sprite arrays and a bare carousel object are enough for UIGameShow to open and
			// close with no pages.
			show.obj = new GameObject("Carousel");
			show.sprite_bg = new UI2DSprite[0];
			show.sprite_down_point = new UISprite[0];
			Step();
			Assert.True(Advertisement.isInitialized);
			Assert.Equal(TextAnchor.UpperCenter, Banner.anchor);
			Assert.True(Banner.IsOnScreen);
			Assert.False(ads._buttonads.activeSelf);
			var tap = ads._buttonads.GetComponent<BoxCollider>();
			Assert.False(tap.enabled);
			// The tap collider is still off after the first frame and is on after this longer step
			// with a delta of 5f.
			Step(1, 5f);
			Assert.True(tap.enabled);
			show.Show();
			Assert.False(Banner.IsOnScreen);
			show.Close();
			Assert.True(Banner.IsOnScreen);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void BannerAnchorHideBeforeLoadAndDestroy(bool top, bool hideBeforeLoad)
		{
			// Case (true,false) expects a top banner that is shown; case (false,true) expects a
			// bottom banner hidden before it loads to stay hidden once loaded.
			var ads = Ads(top);
			if (hideBeforeLoad) ads.HideBanner();
			Step();
			Assert.Equal(top ? TextAnchor.UpperCenter : TextAnchor.LowerCenter, Banner.anchor);
			Assert.Equal(!hideBeforeLoad, Banner.IsOnScreen);
			UnityEngine.Object.Destroy(ads.gameObject);
			// Destroy takes effect on the next Step, so the banner's destruction is checked only
			// after it.
			Step();
			Assert.True(Banner.IsDestroyed);
		}

		[Fact]
		public void LoadingSceneShowsAnInterstitialThatBecomesReady()
		{
			GoogleMobileAd.SetInterstitialReady(true);
			RegisterFirstScene();
			SceneManager.LoadScene("Init_Scene");
			Step(2);
			Assert.Equal(1, GoogleMobileAd.InterstitialShows);
			// Readiness alone shows nothing: the count stays at 1 right after the call, and the
			// second show comes only when the scene leaves Init_Scene, within at most 2000 steps.
			GoogleMobileAd.SetInterstitialReady(true);
			Assert.Equal(1, GoogleMobileAd.InterstitialShows);
			for (int i = 0; i < 2000 && SceneManager.GetActiveScene().name == "Init_Scene"; i++) Step();
			Assert.NotEqual("Init_Scene", SceneManager.GetActiveScene().name);
			Assert.Equal(2, GoogleMobileAd.InterstitialShows);
		}

		[Fact]
		public void LoadSceneScriptShowsTheInterstitialOnlyOnce()
		{
			EngineLoop.RegisterScene("Loader", () => Add<LoadSceneScript>("Loader").LoadingProgressBar = Add<UISlider>("Bar"));
			EngineLoop.RegisterScene("Target", () => { });
			GoogleMobileAd.SetInterstitialReady(true);
			SceneManager.LoadScene("Loader");
			Step(2);
			Assert.Equal(1, GoogleMobileAd.InterstitialShows);
			GoogleMobileAd.SetInterstitialReady(true);
			// The loop stops early once a second show happens; the bar past 0.3 proves loading
			// went on meanwhile.
			for (int i = 0; i < 100 && GoogleMobileAd.InterstitialShows < 2; i++) Step();
			Assert.True(GameObject.Find("Bar").GetComponent<UISlider>().value > 0.3f);
			GoogleMobileAd.SetInterstitialReady(true);
			Assert.True(StepUntilScene("Target", 300));
			// Two more ready signals (above and here) give just one more show by the time Target
			// is active, so the total ends at 2.
			Assert.Equal(2, GoogleMobileAd.InterstitialShows);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void LeavingTheMusicGameShowsAReadyInterstitialFirst(bool ready)
		{
			var menu = Add<MainMenu>("MainMenu");
			menu.finished_panel = new GameObject("Finished");
			Step();
			var banner = Banner;
			Assert.Equal(TextAnchor.LowerCenter, banner.anchor);
			// The main menu uses a bottom banner and loads one interstitial when it starts.
			Assert.Equal(1, GoogleMobileAd.InterstitialLoads);
			GoogleMobileAd.SetInterstitialReady(ready);
			LittleGameData.Game_Start_Time = Time.time;
			Input.SetKey(KeyCode.Escape, true);
			Step(2);
			Input.SetKey(KeyCode.Escape, false);
			Assert.Equal("LittleGameSelector", SceneManager.GetActiveScene().name);
			// Holding Escape for two steps goes back to LittleGameSelector; an interstitial is
			// shown only when one was ready, and the banner is destroyed either way.
			Assert.Equal(ready ? 1 : 0, GoogleMobileAd.InterstitialShows);
			Assert.True(banner.IsDestroyed);
			Assert.Empty(Exceptions);
		}

		// ---- 2. Gift video ----

		static AdsVedio GiftScene(out TouchGift gift)
		{
			Ads();
			Add<GLIptController>("GLIptController");
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			gift = Add<TouchGift>("TouchGift");
			gift.gameObject.AddComponent<BoxCollider>();
			// The gift's slide-in tween starts from x = 300 and stays disabled until the gift
			// appears.
			var slide = gift.gameObject.AddComponent<TweenPosition>();
			slide.from = new Vector3(300, 0, 0);
			slide.enabled = false;
			var v = Add<AdsVedio>("AdsVedio");
			v.panel1 = new GameObject("Panel1");
			v.panel2 = new GameObject("Panel2");
			v.panel1.SetActive(false);
			v.panel2.SetActive(false);
			v.label_obj = new GameObject("PickLabel");
			v.selectbutton = new GameObject[4];
			v.selectlabel = new UILabel[4];
			for (int i = 0; i < 4; i++)
			{
				// Buttons are named "1" to "4"; each pop tween lasts 0.5 and calls TweenScalEnd
				// when it finishes.
				v.selectbutton[i] = new GameObject((i + 1).ToString());
				var pop = v.selectbutton[i].AddComponent<TweenScale>();
				pop.duration = 0.5f;
				pop.enabled = false;
				EventDelegate.Add(pop.onFinished, v.TweenScalEnd);
				v.selectlabel[i] = Add<UILabel>("Coins" + (i + 1));
				v.selectlabel[i].gameObject.AddComponent<TweenScale>().enabled = false;
			}
			return v;
		}

		// A tap on the gift, then the step on which the ad ends.
		static void Tap(TouchGift gift)
		{
			// A Began touch plus a hit queued on the gift's collider makes the next raycast land
			// on the gift.
			Input.SetTouches(new Touch { phase = TouchPhase.Began });
			Physics.QueueHit(gift.GetComponent<Collider>(), Vector3.zero);
			Step(2);
		}

		static Messager MessagerScene()
		{
			var earner = Add<CoinsEarnerController>("CoinsEarner");
			earner.LastStatusValues = DALPetStatus.AllList().Select(s => s.GetValue()).ToArray();
			var m = Add<Messager>("Messager");
			m.gameObject.AddComponent<GUIText>();
			m.one_effect = Add<ParticleSystem>("One");
			m.overone_effect = Add<ParticleSystem>("OverOne");
			m.coin_sound = m.gameObject.AddComponent<AudioSource>();
			m.MinDelayTime = 0;
			return m;
		}

		[Fact]
		public void FinishedGiftVideoPaysThePickedGift()
		{
			var v = GiftScene(out var gift);
			var messager = MessagerScene();
			Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
			var slide = gift.GetComponent<TweenPosition>();
			// The slide is still off after four steps of 1f and starts on the fifth, so the gift
			// appears on that step.
			Step(4, 1f);
			Assert.False(slide.enabled);
			Step(1, 1f);
			Assert.True(slide.enabled);
			Step(2, 1f);
			Tap(gift);
			Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
			Assert.True(v.panel2.activeSelf);
			Assert.False(v.panel1.activeSelf);
			Assert.False(Banner.IsOnScreen);
			string[] amounts = v.selectlabel.Select(l => l.text).ToArray();
			// The four amounts come in any order; sorted ordinally, "200" comes before "30"
			// because '2' sorts before '3'.
			Assert.Equal(new[] { "200", "30", "50", "60" }, amounts.OrderBy(s => s, StringComparer.Ordinal));
			int coins = DALPetExp.GetCoinCount();
			v.SelectGift(v.selectbutton[2]);
			// Picking button 2 pays that label's amount, turns the label into "+amount" and hides
			// the other labels.
			Assert.Equal(coins + int.Parse(amounts[2]), DALPetExp.GetCoinCount());
			Assert.Equal("+" + amounts[2], v.selectlabel[2].text);
			Assert.False(v.selectlabel[0].gameObject.activeSelf);
			Step(20);
			Assert.True(v.selectlabel.All(l => l.gameObject.activeSelf));
			Assert.True(v.panel2.activeSelf);
			// All labels are visible again after 20 steps, but panel2 closes only on the longer
			// step; then the banner returns and the slide restarts from factor 0.
			Step(1, 3f);
			Assert.False(v.panel2.activeSelf);
			Assert.True(Banner.IsOnScreen);
			Assert.True(slide.enabled);
			Assert.Equal(0f, slide.tweenFactor);
			Step(30);
			// Thirty steps later the coin message shows the amount just paid.
			Assert.Equal(amounts[2], messager.CurrentMessage);
			// The gift is back, but no second video is ready: a tap leaves panel1 and the banner as they are.
			Tap(gift);
			Assert.Single(Advertisement.Shown);
			Assert.False(v.panel1.activeSelf);
			Assert.True(Banner.IsOnScreen);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(ShowResult.Skipped)]
		[InlineData(ShowResult.Failed)]
		public void UnfinishedVideoOpensNoGift(ShowResult result)
		{
			var v = GiftScene(out var gift);
			Advertisement.SetReady("rewardedVideo", result);
			Step();
			Tap(gift);
			Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
			// A skipped or failed video still counts as shown, but neither panel opens.
			Assert.False(v.panel1.activeSelf);
			Assert.False(v.panel2.activeSelf);
		}

		[Fact]
		public void TapAfterThePickClosesWithoutPayingAgain()
		{
			var v = GiftScene(out var gift);
			Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
			Step();
			Tap(gift);
			v.SelectGift(v.selectbutton[0]);
			int coins = DALPetExp.GetCoinCount();
			// A second pick pays nothing and closes the gift panel.
			v.SelectGift(v.selectbutton[1]);
			Assert.Equal(coins, DALPetExp.GetCoinCount());
			Assert.False(v.panel2.activeSelf);
			Assert.Empty(Exceptions);
		}

		// ---- 3. More apps ----

		[Fact]
		public void MoreAppListsTheAppsAndOpensTheMarket()
		{
			Ads();
			EngineLoop.RegisterPrefab("MoreAppItem", () =>
			{
				var row = new GameObject("Item").AddComponent<ListItem>();
				row.icon = Add<UI2DSprite>("Icon");
				row.appLabel = Add<UILabel>("Name");
				row.installbutton = new GameObject("Install");
				// The parts are parented under the row so the install button can be reached from
				// each row found in the grid.
				foreach (var part in new[] { row.icon.gameObject, row.appLabel.gameObject, row.installbutton })
					part.transform.parent = row.transform;
				return row.gameObject;
			});
			var more = Add<MoreApp>("MoreApp");
			more.loadpath = "moreapps";
			more.itemPrefab = Resources.Load<GameObject>("MoreAppItem");
			more.listview = Add<UIGrid>("Grid");
			more.transform.localPosition = new Vector3(0, -1400, 0);
			Step(2);
			var rows = more.listview.GetComponentsInChildren<ListItem>();
			Assert.Equal(new[] { "Candy Match", "Old Girl" }, rows.Select(r => r.appLabel.text));
			// The icon sprite is named after the app name and package, joined by a comma.
			Assert.Equal("Old Girl,game.funny.oldgirl", rows[1].icon.sprite2D.name);

			more.showMoreAppPanel();
			Assert.True(more.IsShow);
			Assert.False(Banner.IsOnScreen);
			Step(20);
			// The panel starts at y = -1400, slides to the origin within 20 steps after opening,
			// and slides back after closing.
			Assert.Equal(Vector3.zero, more.transform.localPosition);

			Click(rows[1].installbutton);
			var ev = Analytics.Flurry.Instance.Events.Last();
			Assert.Equal("MoreApp", ev.Key);
			Assert.Equal("game.funny.oldgirl", ev.Value["Packagename"]);
			Assert.Contains("CallStatic android.net.Uri.parse(market://details?id=game.funny.oldgirl)", AndroidJavaObject.Calls);
			Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith("Call ") && c.Contains(".startActivity("));

			more.closeMoreAppPanel();
			Assert.False(more.IsShow);
			Assert.True(Banner.IsOnScreen);
			Step(20);
			Assert.Equal(new Vector3(0, -1400, 0), more.transform.localPosition);
			Assert.Empty(Exceptions);
		}

		// ---- 4. Cross-promotion (icons and descriptor served from a file:// folder) ----

		static string Data => Application.persistentDataPath;
		/// <summary>
		/// The icon is built once and shared by every served and cached icon file.
		/// </summary>
		static readonly byte[] Png = Icon();

		/// <summary>A 3x2 icon: its bottom row (Unity's row 0) red, its top row blue.</summary>
		static byte[] Icon()
		{
			var t = new Texture2D(3, 2);
			// SetPixels fills from the bottom row up, so the first three pixels are the bottom
			// row; the promo test checks that pixel (0,0) is still red after loading.
			t.SetPixels(new[] { Color.red, Color.red, Color.red, Color.blue, Color.blue, Color.blue });
			return t.EncodeToPNG();
		}

		/// <summary>
		/// Descriptor(1, "a") gives
		/// {"Version":1,"games":[{"name":"a","icon":"a.png","pkg":"pkg.a"}]}.
		/// </summary>
		static string Descriptor(int version, params string[] games) =>
			"{\"Version\":" + version + ",\"games\":[" + string.Join(",", games.Select(g =>
				"{\"name\":\"" + g + "\",\"icon\":\"" + g + ".png\",\"pkg\":\"pkg." + g + "\"}")) + "]}";

		static string Server(int version, params string[] games)
		{
			// Each call makes its own folder under a new GUID, so tests never share served files.
			string dir = Path.Combine(Data, "promo-server-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "adsFull.json"), Descriptor(version, games));
			// Names containing ".." get no icon file, so the "../outside" case writes nothing
			// outside the folder.
			foreach (var g in games.Where(g => !g.Contains(".."))) File.WriteAllBytes(Path.Combine(dir, g + ".png"), Png);
			return dir;
		}

		/// <summary>A fresh launch: no cached descriptor or icons, and the promo's session statics unset.</summary>
		static void Fresh(params string[] icons)
		{
			File.Delete(Utils.GetSettingsFilePath());
			foreach (var i in icons) File.Delete(Path.Combine(Data, i + ".png"));
			// _updatesChecked is a private static, so reflection is the only way to reset it
			// between tests.
			typeof(CrossPromoController).GetField("_updatesChecked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			CrossPromoController.AdShown = CrossPromoController.AdLoaded = false;
			PlayerPrefs.SetInt("AdsFullIndex", 0);
			PlayerPrefs.SetInt("FirstShowCross", 0);
		}

		static CrossPromoController Promo(string server, int steps = 6)
		{
			var go = new GameObject("CrossPromo");
			go.SetActive(false); // the inspector's fields are in place before Awake
			var c = go.AddComponent<CrossPromoController>();
			c.DescriptorUrl = new Uri(Path.Combine(server, "adsFull.json")).AbsoluteUri;
			c.ImageBaseUrl = new Uri(server).AbsoluteUri + "/";
			c.PromoWindow = new GameObject("PromoWindow");
			c.PromoButton = new GameObject("PromoButton");
			c.PromoWindow.SetActive(false);
			c.PromoButton.SetActive(false);
			c.PlayBtn = Add<Button>("Play");
			c.OkBtn = Add<Button>("Ok");
			c.PromoImage = Add<Image>("PromoImage");
			go.SetActive(true);
			Step(steps);
			return c;
		}

		[Fact]
		public void PromoFetchesDescriptorAndIconThenPlayOpensTheMarket()
		{
			Fresh("a", "b");
			string server = Server(1, "a", "b");
			var c = Promo(server);
			Assert.True(c.PromoButton.activeSelf);
			Assert.Equal(File.ReadAllText(Path.Combine(server, "adsFull.json")), File.ReadAllText(Utils.GetSettingsFilePath()));
			Assert.True(File.Exists(Path.Combine(Data, "a.png")));
			// After the first load the saved index is 1, the position of the next game to rotate
			// to.
			Assert.Equal(1, PlayerPrefs.GetInt("AdsFullIndex"));

			// The window shows the icon at full width, and the red pixel at (0,0) confirms the
			// bottom row stayed at the bottom; Play and Ok each open pkg.a's market page.
			c.ShowPromoWindow(4);
			Assert.True(c.PromoWindow.activeSelf);
			Assert.Equal(3, c.PromoImage.sprite.texture.width);
			Assert.Equal(Color.red, c.PromoImage.sprite.texture.GetPixels(0, 0, 1, 1)[0]);
			c.PlayBtn.onClick.Invoke();
			c.OkBtn.onClick.Invoke();
			Assert.Equal(new[] { "market://details?id=pkg.a", "market://details?id=pkg.a" }, Application.OpenedUrls);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(1, 2, true)]
		[InlineData(2, 2, false)]
		public void DailyCheckReplacesTheCacheOnlyWithAHigherVersion(int cached, int served, bool replaced)
		{
			Fresh("old", "a");
			File.WriteAllText(Utils.GetSettingsFilePath(), Descriptor(cached, "old"));
			File.WriteAllBytes(Path.Combine(Data, "old.png"), Png);
			// A check late last year stored a day of the year past today's.
			PlayerPrefs.SetInt("UpdateAdsFullTime", DateTime.Now.DayOfYear + 1);
			var c = Promo(Server(served, "a"), 0);
			// The room opens the window while the check runs, also before a new icon is saved.
			for (int i = 0; i < 6; i++)
			{
				Step();
				c.ShowPromoWindow();
			}
			// Only a higher served version replaces the cache: then the descriptor names pkg.a,
			// the old icon is deleted and the new one saved; with equal versions the old files
			// stay.
			Assert.Equal(replaced, File.ReadAllText(Utils.GetSettingsFilePath()).Contains("pkg.a"));
			Assert.Equal(!replaced, File.Exists(Path.Combine(Data, "old.png")));
			Assert.Equal(replaced, File.Exists(Path.Combine(Data, "a.png")));
			Assert.True(c.PromoButton.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void RefreshRotatesToTheNextGameAndWraps()
		{
			Fresh("a", "b");
			var c = Promo(Server(1, "a", "b"));
			// Each refresh moves to the next game, b and then back to a; the index wraps to 1
			// again.
			foreach (string pkg in new[] { "pkg.b", "pkg.a" })
			{
				c.UpdatePromoSprite();
				Step(6);
				Assert.True(c.PromoButton.activeSelf);
				c.ShowPromoWindow();
				c.PlayBtn.onClick.Invoke();
				Assert.Equal("market://details?id=" + pkg, Application.OpenedUrls.Last());
			}
			Assert.Equal(1, PlayerPrefs.GetInt("AdsFullIndex"));
		}

		/// <summary>
		/// The cases cover a promo never shown before (shows at once), one shown 3 hours ago
		/// against a 4-hour wait (no window), and one shown 5 hours ago (shows).
		/// </summary>
		[Theory]
		[InlineData(0, 3, 4, true)]
		[InlineData(1, 3, 4, false)]
		[InlineData(1, 5, 4, true)]
		public void PromoWindowWaitsTheGivenHoursSinceTheLastShow(int shownBefore, int hoursAgo, int hour, bool shows)
		{
			Fresh("a");
			var c = Promo(Server(1, "a"));
			PlayerPrefs.SetInt("FirstShowCross", shownBefore);
			// The last showing is stored as a tick count in text.
			PlayerPrefs.SetString("AdsLastShowed", DateTime.Now.AddHours(-hoursAgo).Ticks.ToString());
			c.ShowPromoWindow(hour);
			Assert.Equal(shows, c.PromoWindow.activeSelf);
		}

		[Theory]
		[InlineData("no-descriptor")]
		[InlineData("no-icon")]
		[InlineData("../outside")]
		[InlineData("no-games")]
		public void FailedOrUnsafeDownloadsShowNoPromo(string broken)
		{
			string game = broken == "../outside" ? broken : "a";
			Fresh("a");
			string server = broken == "no-games" ? Server(1) : Server(1, game);
			if (broken == "no-descriptor") File.Delete(Path.Combine(server, "adsFull.json"));
			if (broken == "no-icon") File.Delete(Path.Combine(server, "a.png"));
			var c = Promo(server);
			c.ShowPromoWindow();
			Assert.False(c.PromoWindow.activeSelf);
			Assert.False(CrossPromoController.AdLoaded);
			// A descriptor is cached only if it was downloaded and lists games; no case writes
			// outside.png, and only the "../outside" case logs the data-folder error.
			Assert.Equal(broken != "no-descriptor" && broken != "no-games", Utils.ConfigFileExists());
			Assert.False(File.Exists(Path.Combine(Data, "..", "outside.png")));
			Assert.Equal(broken == "../outside", Exceptions.Any(e => e.Contains("inside the data folder")));
		}

		// ---- 5. Analytics ----

		[Fact]
		public void AnalyticsStartsAFlurrySessionAtFullLogLevel()
		{
			// Starting from the system setting shows that the component itself switches the screen
			// to never sleep.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Add<LoadGoogleAnAlysic>("GoogleAnalytics");
			Step();
			var flurry = Analytics.Flurry.Instance;
			Assert.Single(flurry.Sessions);
			Assert.Equal(Analytics.LogLevel.All, flurry.Level);
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		}
	}
}
