/*
 * Tests language switching through I2's LocalizationManager and NGUI's Localization, the Test_DAL
 * debug console and other debug tools, GLConsole logging to a file and over UDP, OnScreenLogger,
 * Timer and the inventory example. Everything is driven frame by frame through EngineLoop via
 * Step. Console tests type a line with GUI.SetNextText, press the "run" button, and read the last
 * text the GUI drew. Logging tests call DebugRun, which writes log.conf.txt pointing at a loopback
 * UDP socket and resets GLConsole's private static flags by reflection, so each test acts like a
 * fresh debug start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using DAL;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class LanguageAndDebugTests : GameTest
	{
		// Languages are static for the whole run: every test leaves English behind.
		public override void Dispose()
		{
			// Both the I2 and the NGUI language are set, since tests change both.
			LocalizationManager.CurrentLanguage = "English";
			Localization.language = "English";
			base.Dispose();
		}

		// ---- 1. Change the language (I2) ----

		[Fact]
		public void LanguageButtonsSwitchTheLanguageAndRetranslate()
		{
			var label = Add<UILabel>("EasyLabel");
			// The label shows the term Easy in English. Switching language must retranslate
			// Localize components that already exist.
			label.gameObject.AddComponent<Localize>().SetTerm("Easy");
			Assert.Equal("Easy", label.text);
			var tk2d = Add<tk2dChangeLanguage>("LanguageButtons");
			tk2d.SetLanguage_French();
			Assert.Equal("French", LocalizationManager.CurrentLanguage);
			Assert.Equal("Facile", label.text);
			Assert.Equal("Difficile", LocalizationManager.GetTermTranslation("Hard"));

			var spanish = Add<dfSetLanguage>("SpanishButton");
			spanish.Language = "Spanish";
			spanish.gameObject.AddComponent<SimpleButton>();
			// dfSetLanguage switches to its Language on OnMouseUp, and the label follows into
			// Spanish.
			spanish.SendMessage("OnMouseUp");
			Assert.Equal("Fácil", label.text);

			// EventCallback calls the named method on its target by name.
			new I2.EventCallback { Target = tk2d, MethodName = "SetLanguage_English" }.Execute();
			Assert.Equal("English", LocalizationManager.CurrentLanguage);
			Assert.Equal("Easy", label.text);
		}

		[Fact]
		public void UnknownLanguageLeavesTheCurrentOne()
		{
			const string language = "Klingon";
			LocalizationManager.CurrentLanguage = "French";
			// An unknown language is tried through both tk2dChangeLanguage and a dfSetLanguage
			// click; French must remain current.
			Add<tk2dChangeLanguage>("LanguageButtons").SetLanguage(language);
			var button = Add<dfSetLanguage>("Button");
			button.Language = language;
			Click(button.gameObject);
			Assert.Equal("French", LocalizationManager.CurrentLanguage);
		}

		[Fact]
		public void LanguagePopupListsTheSourceLanguagesAndSwitchesOnChange()
		{
			// UpdateSources makes sure Sources[0] exists before the popup is given it.
			LocalizationManager.UpdateSources();
			var popup = Add<UIPopupList>("LanguagePopup");
			popup.gameObject.AddComponent<LanguagePopup>().Source = LocalizationManager.Sources[0];
			// One frame lets the popup fill its items in source order and select the current
			// language. Setting its value then switches the language.
			Step();
			Assert.Equal(new[] { "English", "French", "Spanish", "Chinese" }, popup.items);
			Assert.Equal("English", popup.value);
			popup.value = "Chinese";
			Assert.Equal("Chinese", LocalizationManager.CurrentLanguage);
		}

		[Fact]
		public void ToggleLanguageMovesToTheNextLanguageEveryThreeSeconds()
		{
			var toggle = Add<ToggleLanguage>("Toggle");
			// After the first frame the repeating "test" invoke is running.
			Step();
			Assert.True(toggle.IsInvoking("test"));
			// Two 3-second steps move English to French and then to Spanish; Dispose guarantees
			// English as the start.
			Step(2, 3f);
			Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
			Assert.True(toggle.IsInvoking("test"));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void GlobalParametersAndCallbackEditTheTranslation()
		{
			Add<GlobalParametersExample>("GlobalParameters");
			// The global parameters fill the Winner translation.
			Assert.Equal("Robin won against 5 players", LocalizationManager.GetTermTranslation("Winner"));
			var label = Add<UILabel>("ColorLabel");
			var localize = label.gameObject.AddComponent<Localize>();
			localize.LocalizeCallBack.Target = Add<CallbackNotification>("Callback");
			localize.LocalizeCallBack.MethodName = "OnModifyLocalization";
			// The callback edits the PlayerColor translation each time it is applied, including
			// after the switch to French.
			localize.SetTerm("PlayerColor");
			Assert.Equal("Your color is Red", label.text);
			LocalizationManager.CurrentLanguage = "French";
			Assert.Equal("Ta couleur est Rouge", label.text);
		}

		[Fact]
		public void BundlesManagerRegistersOnceWhileEnabled()
		{
			var bundles = Add<RegisterBundlesManager>("Bundles");
			var managers = ResourceManager.pInstance.mBundleManagers;
			// OnEnable is called a second time by hand, yet the manager must appear only once.
			// Disabling it removes it from the list.
			bundles.OnEnable();
			Assert.Single(managers, m => m == (object)bundles);
			Assert.Null(bundles.LoadFromBundle<Texture2D>("any"));
			bundles.enabled = false;
			Assert.DoesNotContain(bundles, managers);
		}

		[Fact]
		public void CoroutineManagersRunWhatTheyAreGiven()
		{
			var done = new List<string>();
			IEnumerator After(string who) { yield return new WaitForSeconds(1f); done.Add(who); }
			I2.CoroutineManager.Start(After("I2"));
			I2.Loc.CoroutineManager.pInstance.StartCoroutine(After("I2.Loc"));
			// One 1/30-second frame is too short for the 1-second wait; a 1-second step finishes
			// both, in the order they were started.
			Step();
			Assert.Empty(done);
			Step(1, 1f);
			Assert.Equal(new[] { "I2", "I2.Loc" }, done);
		}

		// ---- 2. NGUI localisation ----

		[Theory]
		[InlineData(SystemLanguage.French, "Hello", "French", "Bonjour")]
		[InlineData(SystemLanguage.German, "Hello", "English", "Hello")]
		[InlineData(SystemLanguage.Spanish, null, "Spanish", " ")]
		public void MyLocalizationFollowsTheSystemLanguage(SystemLanguage system, string key, string popupValue, string text)
		{
			// ChangeClothUI's start copies the system language into Localization.language. French
			// maps to Bonjour. German is not in the popup, so the popup falls back to English and
			// the text is Hello. A null key gives a single space.
			Application.systemLanguage = system;
			var cloth = Add<ChangeClothUI>("ChangeClothUI");
			// The cloakroom is given its IfUse element with a StatusSprite_Thumb child before it
			// starts.
			cloth.IfUseElement = Add<UISlider>("IfUse").gameObject;
			Add<UISprite>("StatusSprite_Thumb").transform.parent = cloth.IfUseElement.transform;
			Step();
			cloth.gameObject.SetActive(false); // the cloakroom closes; only its start matters here
			Assert.Equal(system.ToString(), Localization.language);

			var my = Add<MyLocalization>("MyLocalization");
			my._MyKey = key;
			my._Mylable = Add<UILabel>("Label");
			my._MyPopList = Add<UIPopupList>("Popup");
			my._MyPopList.items = new List<string> { "English", "French", "Spanish" };
			my._MyPopList.value = "English";
			my.ChangedLabelText();
			Assert.Equal(popupValue, my._MyPopList.value);
			Assert.Equal(text, my._Mylable.text);
			Assert.Empty(Exceptions);
		}

		// ---- 3. Debug console and tools ----

		static void OpenConsole() { Add<Test_DAL>("TestDAL"); Step(); }

		static string Run(string typed)
		{
			// Types the line into the next text field, presses run, and lets one frame draw the
			// console's answer, which Run returns.
			GUI.SetNextText(typed);
			GUI.PressNext("run");
			Step();
			return GUI.Drawn.Last();
		}

		[Fact]
		public void ConsolePetCommandPrintsThePetState()
		{
			OpenConsole();
			// Opening the console leaves a named marker object behind.
			Assert.NotNull(GameObject.Find("_Singleton_Test_DAL_Inited"));
			string shown = Run("Pet");
			Assert.StartsWith("<Pet> []\n", shown);
			Assert.Contains("coin:" + DALPetExp.GetCoinCount() + "|", shown);
			Assert.Contains(DALPetStatus.GetObjById("S_hunger").ToString(), shown);
			Assert.Empty(Exceptions);
		}

		/// <summary>
		/// Rows: an empty line lists every command; M lists commands and item ids; ListItem prints
		/// only the ids given; an unknown item or command says so; DASM with a non-number runs for
		/// 0 minutes.
		/// </summary>
		[Theory]
		[InlineData("", "list ? help M ex Pet ListItem BuyItem EatItem ActiveItem DASM USED LoadLevel", null)]
		[InlineData("M", "LoadLevel|F_apple|top_01", null)]
		[InlineData("ListItem F_apple,F_water", "F_apple|F_water", "F_banana")]
		[InlineData("BuyItem nope", "not found item 'nope'", null)]
		[InlineData("DASM soon", "DecreaseAllStatusByMinutes 0", null)]
		[InlineData("Nope 1", "!not found cmd 'Nope'", null)]
		public void ConsoleCommandsPrintTheirResult(string typed, string expected, string absent)
		{
			OpenConsole();
			string shown = Run(typed);
			// The expected text is split on '|', and every part must appear in the output.
			foreach (var e in expected.Split('|')) Assert.Contains(e, shown);
			if (absent != null) Assert.DoesNotContain(absent, shown);
		}

		[Fact]
		public void ConsoleBuysEatsAndActivatesItems()
		{
			OpenConsole();
			var apple = DALPetItem.GetObjById("F_apple");
			int count = apple.GetBoughtCount();
			Run("BuyItem F_apple");
			Assert.Equal(count + 1, apple.GetBoughtCount());
			// Eating through the console prints the event string and undoes the buy.
			Assert.Contains("E_EatItem:F_apple", Run("EatItem F_apple"));
			Assert.Equal(count, apple.GetBoughtCount());

			var glasses = DALItemType.GetObjById("T_glasses").GetItemList();
			var worn = glasses.FirstOrDefault(i => i.IsActive());
			var other = glasses.First(i => i != worn);
			try
			{
				Run("ActiveItem " + other.ItemId);
				Assert.True(other.IsActive());
			}
			finally
			{
				// Puts the previously worn glasses back, or takes the new pair off.
				if (worn != null) worn.Active(); else other.UnActive();
			}
		}

		[Fact]
		public void ConsoleChangesStatusesByMinutesAndByJson()
		{
			OpenConsole();
			var hunger = DALPetStatus.GetObjById("S_hunger");
			var happy = DALPetStatus.GetObjById("S_happy");
			float hungerWas = hunger.GetValue(), happyWas = happy.GetValue();
			try
			{
				hunger.DebugSetNormalizedValue(0.8f);
				// Ten minutes of decay must bring hunger below 80.
				Assert.Contains("DecreaseAllStatusByMinutes 10", Run("DASM 10"));
				Assert.True(hunger.GetValue() < 80f);
				happy.DebugSetNormalizedValue(0.5f);
				// USED takes a JSON effect dictionary: -5 applied to 50 gives 45.
				Run("USED {\"S_happy\":-5}");
				Assert.Equal(45f, happy.GetValue(), 3);
				// After the bad JSON and the ex command, each logging one exception, the output
				// drawn on the next frame is still this text.
				string before = GUI.Drawn.Last();
				Run("USED {bad");
				Assert.Single(Exceptions);
				Run("ex");
				Assert.Contains(Exceptions, e => e.Contains("test Exception"));
				Step();
				Assert.Equal(before, GUI.Drawn.Last());
			}
			finally
			{
				// Statuses are restored as value / 100, because DebugSetNormalizedValue takes a
				// fraction of the 0 to 100 range.
				hunger.DebugSetNormalizedValue(hungerWas / 100f);
				happy.DebugSetNormalizedValue(happyWas / 100f);
			}
		}

		[Fact]
		public void ConsoleLoadLevelLoadsByBuildIndex()
		{
			EngineLoop.RegisterScene("Zero", () => { });
			EngineLoop.RegisterScene("One", () => { });
			SceneManager.LoadScene("Zero");
			Step();
			OpenConsole();
			// LoadLevel takes a build index: 1 is One, the second scene registered, and the
			// non-number "one" lands on index 0, Zero. The console singleton survives both loads.
			Run("LoadLevel 1");
			Step();
			Assert.Equal("One", SceneManager.GetActiveScene().name);
			Run("LoadLevel one");
			Step();
			Assert.Equal("Zero", SceneManager.GetActiveScene().name);
			Assert.NotNull(Test_DAL.GetSingleton());
		}

		[Fact]
		public void ResourceTestReloadsEveryLoaderOnReStart()
		{
			var sofa = Add<ActivedItemPrefabLoader>("T_furn_sofa");
			var lamp = Add<ActivedItemPrefabLoader>("T_furn_lamp");
			var test = Add<Test_ResourceMgr>("ResourceTest");
			Step();
			// The resource test lists the loaders sorted by ItemTypeId, so lamp comes before sofa.
			Assert.Equal(new[] { "T_furn_lamp", "T_furn_sofa" }, test.Loaders.Select(l => l.ItemTypeId));
			sofa.Unload();
			lamp.Unload();
			// Setting ReStart reloads every loader on the next frame and clears the flag.
			test.ReStart = true;
			Step();
			Assert.False(test.ReStart);
			Assert.True(sofa.IsLoaded && lamp.IsLoaded);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TestRunTogglesTheRunnerAnimationOnAPlayerTap()
		{
			var player = new GameObject("Runner") { tag = "Player" };
			var runner = Add<UISprite>("RunnerSprite");
			runner.atlas = Add<UIAtlas>("Atlas");
			foreach (var n in new[] { "run_1", "run_2", "run_3" }) runner.atlas.spriteList.Add(new UISpriteData { name = n });
			runner.spriteName = "run_2";
			Add<TestRun>("TestRun");
			Add<GUITest>("GUITest");
			Step();
			Assert.Contains("A Toggle text", GUI.Drawn);
			// Tapping the Player-tagged object starts a 20 fps animation on the runner sprite. A
			// second tap resets the sprite to run_1, and the animation component is gone one frame
			// later.
			Click(player);
			Step(5);
			Assert.Equal(20, runner.GetComponent<UISpriteAnimation>().framesPerSecond);
			Click(player);
			Assert.Equal("run_1", runner.spriteName);
			Step();
			Assert.Null(runner.GetComponent<UISpriteAnimation>());
		}

		[Fact]
		public void GUITestsImageToggleIsShownAndTurnsOnWhenPressed()
		{
			var test = Add<GUITest>("GUITest");
			test.aTexture = new Texture { name = "ToggleImage" };
			// Pressing the toggle drawn with the texture's name turns the private toggleImg field
			// on.
			GUI.PressNext("ToggleImage");
			Step();
			Assert.Contains("ToggleImage", GUI.Drawn);
			Assert.True((bool)typeof(GUITest).GetField("toggleImg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(test));
		}

		// ---- 4. Logging ----

		static string Data => Application.persistentDataPath;

		/// <summary>
		/// A new run of a debug build: log.conf.txt first points GLConsole at a local UDP socket, and
		/// GLConsole's once-per-run state is unset as at a fresh start.
		/// </summary>
		static UdpClient DebugRun()
		{
			// Port 0 lets the system choose a free port. The 2-second timeout makes a missing
			// datagram throw instead of blocking.
			var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			socket.Client.ReceiveTimeout = 2000;
			int port = ((IPEndPoint)socket.Client.LocalEndPoint).Port;
			File.WriteAllText(Path.Combine(Data, "log.conf.txt"),
				"{\"DBG_USE_LOG_FILE\":true,\"DBG_USE_LOG_UDP\":true,\"LOG_UDP_IP\":\"127.0.0.1\",\"LOG_UDP_PORT\":" + port + "}");
			// Disposes and clears any UDP client from an earlier test, marks the config as unread,
			// and marks the next log as the first of the run.
			Field("s_m_udpLogger_udpClient", null, true);
			Field("s_m_is_LOGCONF_loaded", false);
			Field("s_m_is_firstLogFile", true);
			// Logging happens only in a debug build.
			Debug.isDebugBuild = true;
			return socket;
		}

		static void Field(string name, object value, bool dispose = false)
		{
			var f = typeof(GLConsole).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
			// Disposes the old value before replacing it when asked.
			if (dispose) (f.GetValue(null) as IDisposable)?.Dispose();
			f.SetValue(null, value);
		}

		static string Receive(UdpClient socket)
		{
			var from = new IPEndPoint(IPAddress.Any, 0);
			return Encoding.UTF8.GetString(socket.Receive(ref from));
		}

		[Fact]
		public void DebugBuildLogsToFileAndLocalUdpAndReleaseLogsNothing()
		{
			using var socket = DebugRun();
			string logFile = Path.Combine(Data, "log.txt");
			File.WriteAllText(logFile, "last run");
			GLConsole.Log("first line");
			GLConsole.Log("second line");
			string log = File.ReadAllText(logFile);
			// The first log line of a run replaces the previous log.txt content. Both lines are
			// written in order and each also arrives as its own datagram.
			Assert.DoesNotContain("last run", log);
			Assert.True(log.IndexOf("first line") >= 0 && log.IndexOf("second line") > log.IndexOf("first line"));
			Assert.Contains("first line", Receive(socket));
			Assert.Contains("second line", Receive(socket));

			// A release build writes nothing, so the file is unchanged and the receive times out
			// after 300 ms with a SocketException.
			Debug.isDebugBuild = false;
			GLConsole.Log("release line");
			Assert.Equal(log, File.ReadAllText(logFile));
			socket.Client.ReceiveTimeout = 300;
			Assert.Throws<SocketException>(() => Receive(socket));
		}

		[Fact]
		public void OnScreenLoggerKeepsTheLast20AndPassesErrorsOn()
		{
			using var socket = DebugRun();
			var logger = Add<OnScreenLogger>("OnScreenLogger");
			// Builds a delegate equal to the logger's own HandleLog subscription, so the finally
			// block can unsubscribe it from the static log event.
			var handler = (LogCallback)Delegate.CreateDelegate(typeof(LogCallback), logger,
				typeof(OnScreenLogger).GetMethod("HandleLog", BindingFlags.NonPublic | BindingFlags.Instance));
			try
			{
				for (int i = 1; i <= 25; i++) Debug.Log("line " + i);
				Assert.Equal(20, logger.m_onScreenLogs.Count);
				Assert.EndsWith(" : line 6", logger.m_onScreenLogs[0]);
				Step();
				Assert.Contains(GUI.Drawn, d => d.EndsWith(" : line 25"));

				// After StopLog an error is still counted and written to log.txt, but it is
				// neither kept nor drawn on screen.
				OnScreenLogger.StopLog();
				GUI.Drawn.Clear();
				Debug.LogError("broken pipe");
				Step();
				Assert.Equal(1, logger.loggedCount);
				Assert.DoesNotContain(logger.m_onScreenLogs, l => l.Contains("broken pipe"));
				Assert.Empty(GUI.Drawn);
				Assert.Contains("broken pipe", File.ReadAllText(Path.Combine(Data, "log.txt")));
			}
			finally
			{
				Application.logMessageReceived -= handler;
			}
		}

		[Fact]
		public void TimerTimesNamedEventsInTurn()
		{
			var timer = new Timer();
			// Starting a named timer ends the one before it, and StopTimer ends the current one.
			// The total is 1 + 2 = 3 seconds, and an unknown name gives 0.
			timer.StartTimer("load");
			Step(1, 1f);
			timer.StartTimer("play");
			Step(1, 2f);
			timer.StopTimer();
			Assert.Equal(1f, timer.GetTime("load"), 3);
			Assert.Equal(2f, timer.GetTime("play"), 3);
			Assert.Equal(3f, timer.GetTotalTime(), 3);
			Assert.Equal(0f, timer.GetTime("none"));
		}

		[Fact]
		public void TimerStartedAfterAStopKeepsTheTimeTaken()
		{
			var timer = new Timer();
			timer.StartTimer("load");
			Step(1, 1f);
			timer.StopTimer();
			// The 2 seconds spent stopped are not added to load.
			Step(1, 2f);
			timer.StartTimer("play");
			Assert.Equal(1f, timer.GetTime("load"), 3);
		}

		// ---- 5. Inventory example ----

		static InvDatabase Database()
		{
			// Registering the Sword prefab lets Resources.Load find it as item 1's attachment.
			EngineLoop.RegisterPrefab("Sword", () => new GameObject("Sword"));
			var db = Add<InvDatabase>("Database");
			db.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.RightHand, attachment = Resources.Load<GameObject>("Sword") });
			db.items.Add(new InvBaseItem { id = 2, name = "Shield", slot = InvBaseItem.Slot.LeftHand });
			return db;
		}

		static T Slot<T>(string name) where T : UIItemSlot
		{
			var slot = Add<T>(name);
			slot.label = Add<UILabel>(name + "Label");
			// Empty is the label text a slot shows with no item.
			slot.label.text = "Empty";
			return slot;
		}

		[Fact]
		public void EquippedItemIsAttachedShownAndMovedToStorage()
		{
			Database();
			var hero = Add<InvEquipment>("Hero");
			var hand = Add<InvAttachmentPoint>("Hand");
			hand.slot = InvBaseItem.Slot.RightHand;
			hand.transform.parent = hero.transform;
			// Items 1 and 2 are equipped; the unknown id 99 is skipped, and EquipItems removes
			// itself once done.
			hero.gameObject.AddComponent<EquipItems>().itemIDs = new[] { 1, 2, 99 };
			var weapon = Slot<UIEquipmentSlot>("HandSlot");
			weapon.equipment = hero;
			weapon.slot = InvBaseItem.Slot.RightHand;
			var bag = Slot<UIStorageSlot>("BagSlot");
			bag.storage = Add<UIItemStorage>("Bag");
			Step(2);
			Assert.Equal("Sword", hero.GetItem(InvBaseItem.Slot.RightHand).baseItem.name);
			Assert.Equal("Shield", hero.GetItem(InvBaseItem.Slot.LeftHand).baseItem.name);
			Assert.Null(hero.GetComponent<EquipItems>());
			Assert.StartsWith("Sword", hand.transform.GetChild(0).name);
			Assert.StartsWith("Sword (", weapon.label.text);

			// Clicking the weapon slot picks the sword up, and clicking the bag slot drops it into
			// storage. The hand's attachment is removed, both labels update and nothing is left
			// held.
			Click(weapon.gameObject);
			Click(bag.gameObject);
			Step();
			Assert.Null(hero.GetItem(InvBaseItem.Slot.RightHand));
			Assert.Equal(0, hand.transform.childCount);
			Assert.Equal("Sword", bag.storage.GetItem(0).baseItem.name);
			Assert.StartsWith("Sword (", bag.label.text);
			Assert.Equal("Empty", weapon.label.text);
			Assert.Null(UIItemSlot.held);
		}

		[Fact]
		public void EquipRandomItemEquipsOneDatabaseItemOnClick()
		{
			Database();
			var button = Add<EquipRandomItem>("RandomButton");
			button.equipment = Add<InvEquipment>("Hero");
			Click(button.gameObject);
			// Exactly one of the two hands must hold a database item after a single click.
			var equipped = new[] { InvBaseItem.Slot.LeftHand, InvBaseItem.Slot.RightHand }.Select(button.equipment.GetItem).Where(i => i != null).ToList();
			Assert.Single(equipped);
			Assert.Contains(equipped[0].baseItem.name, new[] { "Sword", "Shield" });
		}
	}
}
