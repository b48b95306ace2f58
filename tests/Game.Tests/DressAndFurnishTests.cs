/*
 * Exercises the clothing, make-up, furniture and upgrade screens against item data that persists
 * between tests. The constructor saves the coin count, and Fresh clears ownership, worn items,
 * change flags, pending upgrades and the upgrade save; Dispose repeats Fresh and refunds any coins
 * lost. Cloak, HeadParts and Furniture each build one screen, and Wire fills its unset public
 * fields with named objects plus the child paths the screens look up. Run loads a scene holding
 * ItemUpgradeController and UpgradingMessage before the room, so the upgrade countdown exists when
 * the room starts. The tests click the screens' handlers and check coins, item state, loaded ids
 * and labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DAL;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class DressAndFurnishTests : GameTest
	{
		/// <summary>
		/// HeadParts uses the first four types as the pet's loaders, and Furniture the last three
		/// as its tabs; Fresh resets all nine.
		/// </summary>
		static readonly string[] Types = { "T_top", "T_pants", "T_dress", "T_hair", "T_glasses", "T_lips", "T_furn_sofa", "T_furn_bed", "T_furn_lamp" };
		/// <summary>
		/// The upgrade save file that DBJsonStorage reads and writes; Fresh deletes it.
		/// </summary>
		static string Iuc => DB.PlatformHelper.PersistenceDataPath() + "/iuc";
		readonly int savedCoins;

		public DressAndFurnishTests()
		{
			DALPetExp.Load();
			savedCoins = DALPetExp.GetCoinCount();
			Fresh();
		}

		public override void Dispose()
		{
			Fresh();
			// Only a loss is refunded; coins a test leaves above the saved count stay.
			if (DALPetExp.GetCoinCount() < savedCoins) DALPetExp.AddCoin(savedCoins - DALPetExp.GetCoinCount());
			base.Dispose();
		}

		// No outfit or furniture bought or worn (the game's Eat/UnActive), no upgrade pending, no change effect armed, awake.
		static void Fresh()
		{
			foreach (var t in Types)
				foreach (var i in DALItemType.GetObjById(t).GetItemList()) { while (i.IsBought()) i.Eat(); i.UnActive(); }
			ChangeClothEffect.IsChanged = ChangeFurnitureEffect.IsChanged = false;
			DALPetInfo.SetSleeping(false);
			UpgradingMessage.FinshedUpgradeItems.Clear();
			File.Delete(Iuc);
			ResourceMgr.FreeAllResources();
		}

		/// <summary>
		/// Walks a slash path under parent, reusing each existing child of that name and creating
		/// any missing one, and returns the last object. With no parent the first segment is always
		/// a new root; for example, "PelvisRoot/Head" under the body finds PelvisRoot and adds
		/// Head.
		/// </summary>
		static GameObject Go(string path, Transform parent = null)
		{
			GameObject g = null;
			foreach (var n in path.Split('/'))
			{
				var t = parent == null ? null : parent.Find(n);
				g = t != null ? t.gameObject : new GameObject(n);
				if (parent != null) g.transform.parent = parent;
				parent = g.transform;
			}
			return g;
		}
		/// <summary>
		/// Adds a fresh T each call, so two calls on one path give two components.
		/// </summary>
		static T Go<T>(string path, Transform parent = null) where T : Component => Go(path, parent).AddComponent<T>();
		static UILabel L(string path, Transform parent = null) => Go<UILabel>(path, parent);
		static Material M(string name) => new Material(Shader.Find("Standard")) { name = name };
		static DALPetItem Item(string id) => DALPetItem.GetObjById(id);
		static string Term(string id) => LocalizationManager.GetTermTranslation(id);
		static GLAniController Pet() => Add<GLAniController>("Girl");
		static ActivedItemPrefabLoader Loader(string type, Transform parent = null) { var l = Go<ActivedItemPrefabLoader>(type, parent); l.ItemTypeId = type; return l; }
		static UIButton Button(string name) => Go<UISprite>(name).gameObject.AddComponent<UIButton>();
		/// <summary>
		/// A 2×2 sprite that carries only a name, for screens that switch sprites by name.
		/// </summary>
		static Sprite Dot(string name) { var s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero); s.name = name; return s; }
		// Each unset label, button and GameObject field of a screen gets an object of that name, with the children the screens look into.
		static void Wire(Component ui)
		{
			// Only public instance fields that are still null are filled, so fields set before
			// Wire are kept. A field of any type other than label, button or GameObject is set to
			// null again.
			foreach (var f in ui.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(ui) == null))
				f.SetValue(ui, f.FieldType == typeof(UILabel) ? L(f.Name) : f.FieldType == typeof(UIButton) ? Button(f.Name) : f.FieldType == typeof(GameObject) ? Go(f.Name) : null);
			// dynamic lets one helper reach IfUseElement, UnlockElement and LockedUI on all three
			// screen types. Each of them must be set by now.
			dynamic d = ui;
			// IfUseElement gets the UISlider whose value Slider reads; its thumb is
			// StatusSprite_Thumb.
			Go<UISprite>("StatusSprite_Thumb", ((GameObject)d.IfUseElement).AddComponent<UISlider>().transform);
			L("Unlock_Label", ((GameObject)d.UnlockElement).transform);
			// The clothing screen gets no LockedUI children, so the level-lock test checks those
			// labels only for head and furniture.
			if (ui is ChangeClothUI) return;
			L("1-Sprite-greenBG/2-Sprite-transparentBG/UnlockLevelInfor_Label", ((GameObject)d.LockedUI).transform);
			L("1-Sprite-greenBG/BuyLocked_Button/UpgradeNumber_Label", ((GameObject)d.LockedUI).transform);
		}
		static float Slider(GameObject g) => g.GetComponent<UISlider>().value;
		static void Right(dynamic ui, int times) { for (int i = 0; i < times; i++) ui.CLick_Right(); }

		// top_05's body (top/f05_21): "f05" with a lips slot, the skeleton "PelvisRoot" with the hair loader; hair_01 binds its bones by name.
		static void RegisterBody()
		{
			// The factory runs when the prefab path is loaded. The face's third material slot is
			// what the T_lips material loader replaces, so wearing lips_02 changes only that slot.
			EngineLoop.RegisterPrefab("top/f05_21", () =>
			{
				var body = new GameObject("f05_21");
				var face = Go<SkinnedMeshRenderer>("f05/face", body.transform);
				face.sharedMaterials = new[] { M("skin"), M("eyes"), M("lips") };
				face.gameObject.AddComponent<ActivedItemMaterialLoader>().ItemTypeId = "T_lips";
				Go<BonesHolder>("PelvisRoot", body.transform);
				Loader("T_hair", Go("PelvisRoot/Head", body.transform).transform);
				return body;
			});
			EngineLoop.RegisterPrefab("hair/hair_01", () =>
			{
				var hair = new GameObject("hair_01");
				hair.AddComponent<SkinnedMeshRenderer>();
				// AutoSetBones with root "PelvisRoot" and bone "Head" makes the hair find those
				// transforms by name in the worn body, giving one bone, Head, and PelvisRoot as
				// root.
				var b = hair.AddComponent<BonesLoader>();
				(b.rootBoneName, b.bonesNames, b.AutoSetBones) = ("PelvisRoot", new[] { "Head" }, true);
				return hair;
			});
		}

		/// <summary>
		/// The effect gets a star particle and the pet's transform. Top is the only loader the
		/// screen is given, and two frames let it load the worn top.
		/// </summary>
		ChangeClothUI Cloak(out GLAniController pet)
		{
			pet = Pet();
			var fx = Add<ChangeClothEffect>("ChangeClothEffect");
			(fx.starParticle, fx.girlTran) = (Go<ParticleSystem>("Star"), pet.transform);
			var ui = Add<ChangeClothUI>("ChangeClothUI");
			ui.Top = Loader("T_top");
			Wire(ui);
			Step(2);
			return ui;
		}

		/// <summary>
		/// Gives the pet loaders for top, pants, dress and hair, and one tab button per entry in
		/// tabs, in the same order. Dress points at the pet's dress loader, so wearing pants can
		/// put the dress away.
		/// </summary>
		ChangeHeadPartUI HeadParts(params string[] tabs)
		{
			var pet = Pet();
			foreach (var t in Types.Take(4)) Loader(t, pet.transform);
			Add<ChangeClothEffect>("ChangeClothEffect");
			var ui = Add<ChangeHeadPartUI>("ChangeHeadPartUI");
			ui.TypeIds = tabs;
			ui.Btns = tabs.Select(t => Button("Tab_" + t)).ToList();
			ui.Dress = pet.transform.Find("T_dress").GetComponent<ActivedItemPrefabLoader>();
			Wire(ui);
			Step(2);
			return ui;
		}

		/// <summary>
		/// ItemLoaderList and FurnButtons share indexes: 0 sofa, 1 bed, 2 lamp. Each tab has an
		/// Overlay sprite child.
		/// </summary>
		static UIController_ChangeFurnitureScene Furniture()
		{
			var ui = Add<UIController_ChangeFurnitureScene>("FurnitureUI");
			ui.ItemLoaderList = new List<ActivedItemPrefabLoader>();
			ui.FurnButtons = new List<GameObject>();
			foreach (var t in Types.Skip(6))
			{
				ui.ItemLoaderList.Add(Loader(t));
				ui.FurnButtons.Add(Button("Tab_" + t).gameObject);
				Go<UISprite>("Overlay", ui.FurnButtons.Last().transform);
			}
			Wire(ui);
			return ui;
		}

		// A new run: a first scene with the upgrade keepers (countdown, message), then the room.
		static void Run(string room, Action build)
		{
			// Init_Scene is loaded before the room, so the keepers exist first; each load gets two
			// frames.
			NewRun(typeof(ItemUpgradeController), typeof(UpgradingMessage));
			EngineLoop.RegisterScene("Init_Scene", () => new GameObject("Keepers", typeof(ItemUpgradeController), typeof(UpgradingMessage)));
			EngineLoop.RegisterScene(room, build);
			SceneManager.LoadScene("Init_Scene");
			Step(2);
			SceneManager.LoadScene(room);
			Step(2);
		}

		[Fact]
		public void WornItemsLoadOnThePetAndInTheRoom()
		{
			// Wearing top_05 loads body f05_21, whose hair loader shows hair_01 and binds it to
			// the body's bones. lips_02 swaps only the lips material, and with no lamp worn the
			// lamp loader shows lamp_02.
			foreach (var id in new[] { "top_05", "lips_02", "bed_02" }) Item(id).Active();
			RegisterBody();
			var pet = Pet();
			var bed = Loader("T_furn_bed");
			var lamp = Loader("T_furn_lamp");
			Step(2);
			var head = pet.transform.Find("PelvisRoot/Head");
			var hair = head.GetComponentInChildren<ActivedItemPrefabLoader>();
			var skin = hair.GetComponentInChildren<SkinnedMeshRenderer>();
			Assert.Equal(("hair_01", head, head.parent), (hair.LoadedItemId, skin.bones.Single(), skin.rootBone));
			var face = pet.transform.Find("f05/face").GetComponent<Renderer>();
			Assert.Equal(new[] { "skin", "eyes", "lips_02" }, face.sharedMaterials.Select(m => m.name.Replace(" (Instance)", "")));
			// The skin stays white because top_05 is worn; the clothing test sees it black while
			// browsing an unworn top.
			Assert.Equal(Color.white, face.sharedMaterials[0].color);
			Assert.Equal(("bed_02", "lamp_02", 1, 1), (bed.LoadedItemId, lamp.LoadedItemId, bed.transform.childCount, lamp.transform.childCount));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void CombineMesherMergesItsChildrensMeshes()
		{
			// Two triangles, at x = 0 and x = 1, merge into six vertices in root space. Vertex 4
			// is the second part's up vertex, (0,1,0) + (1,0,0) = (1,1,0).
			var root = Add<MeshRenderer>("Combined");
			root.gameObject.AddComponent<CombineMesher>();
			for (int i = 0; i < 2; i++)
			{
				var part = Go<MeshFilter>("part" + i, root.transform);
				part.transform.localPosition = new Vector3(i, 0, 0);
				part.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
				part.gameObject.AddComponent<MeshRenderer>().sharedMaterial = M("m" + i);
			}
			Step();
			var mesh = root.GetComponent<MeshFilter>().mesh;
			Assert.Equal((6, new Vector3(1, 1, 0)), (mesh.vertexCount, mesh.vertices[4]));
			// Submesh 1 indexes vertices 3 to 5. The materials are the root's own null followed by
			// m0 and m1, and the second part is switched off while the root stays active.
			Assert.Equal(new[] { 3, 4, 5 }, mesh.GetTriangles(1));
			Assert.Equal(new[] { null, "m0", "m1" }, root.sharedMaterials.Select(m => m?.name));
			Assert.True(!root.transform.GetChild(1).gameObject.activeSelf && root.gameObject.activeInHierarchy);
		}

		[Fact]
		public void CombineKeepsEachSkinnedPartOnItsOwnBonesAndAtlasPatch()
		{
			var root = new GameObject("Girl").transform;
			foreach (var part in new[] { "a", "b" })
			{
				var skin = Go<SkinnedMeshRenderer>(part, root);
				skin.bones = new[] { Go("bone_" + part, root).transform };
				skin.sharedMesh = new Mesh { vertices = new Vector3[2], uv = new[] { Vector2.zero, Vector2.one }, boneWeights = new BoneWeight[2], bindposes = new[] { Matrix4x4.identity } };
				skin.sharedMaterial = M(part);
			}
			root.Find("a").GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(8, 4);   // b has none
			// Combine is given the root of both skinned parts and returns an object whose
			// SkinnedMeshRenderer holds the merged mesh.
			var mesh = Add<CombineMesher>("Combiner").Combine(root).GetComponent<SkinnedMeshRenderer>();
			// Each part's vertices stay weighted to its own bone, and both bind poses are kept.
			Assert.Equal(new[] { "bone_a", "bone_b" }, mesh.sharedMesh.boneWeights.Select(w => mesh.bones[w.boneIndex0].name).Distinct());
			Assert.Equal(2, mesh.sharedMesh.bindposes.Length);
			// a's uvs map to 0 and 8/12, and b's to 8/12 and 1, so a's 8 px wide texture takes
			// 8/12 of the width and b the remaining 4/12.
			Assert.Equal(new[] { 0f, 8 / 12f, 8 / 12f, 1f }, mesh.sharedMesh.uv.Select(u => u.x));
		}

		[Fact]
		public void CloakRoomBrowsesBuysAndWearsTopsAndTheNextRoomPlaysTheChange()
		{
			// Level 0 leaves top_03 and hair_03 level-locked; the coins cover the purchases below.
			SetLevel(0);
			DALPetExp.AddCoin(100);
			RegisterBody();
			EngineLoop.RegisterPrefab("top/f05_01", () => { var g = new GameObject("f05_01"); Child(g, "f05"); Child(g, "PelvisRoot"); return g; });   // the worn top_01's body
			var ui = Cloak(out var pet);
			Assert.Equal("top_01", ui.Top.LoadedItemId);
			// Three steps right from the worn top_01 reach top_05, priced 300 and locked until
			// level 1; browsing plays the star particle.
			Right(ui, 3);
			Assert.Equal(("top_05", Term("top_05"), "300"), (ui.Top.LoadedItemId, ui.ClothNameLabel.text, ui.ClothCoinsLabel.text));
			Assert.Equal(Term("Locked") + " 1", ui.UnlockElement.GetComponentInChildren<UILabel>().text);
			Assert.True(Object.FindObjectOfType<ChangeClothEffect>().starParticle.isPlaying);
			Step();
			// Shown on the pet, blacked out while not worn.
			Assert.Equal(Color.black, pet.transform.Find("f05/face").GetComponent<Renderer>().sharedMaterials[0].color);
			// Two steps left reach top_02, which is neither bought nor locked, so only the buy
			// button shows.
			ui.CLick_Left(); ui.CLick_Left();
			Assert.Equal("top_02", ui.Top.LoadedItemId);
			Assert.True(ui.BuyClothButton.gameObject.activeSelf && !ui.IfUseElement.activeSelf && !ui.UnlockElement.activeSelf);
			int coins = DALPetExp.GetCoinCount();
			// Beauty is lowered first so the test can see the purchase raise it back to 100.
			// Buying spends 100, wears top_02 and plays the clothing-change clip.
			var beauty = DALPetStatus.GetStatusObj_Beauty(); beauty.SubValue(100);
			ui.Click_Buy();
			Assert.Equal(coins - 100, DALPetExp.GetCoinCount());
			Assert.True(Item("top_02").IsBought() && Item("top_02").IsActive() && beauty.GetValue() == 100f);
			Assert.Equal("default-changecloth_001", pet.m_currentAniClip);
			Assert.True(ui.IfUseElement.activeSelf && !ui.BuyClothButton.gameObject.activeSelf);
			// Click_Active toggles wearing: off drops the slider to 0.25, and on wears top_02
			// again.
			ui.Click_Active();
			Assert.Equal((false, 0.25f), (Item("top_02").IsActive(), Slider(ui.IfUseElement)));
			ui.Click_Active();
			Assert.True(Item("top_02").IsActive());
			// From the level-locked top_03 back to the bought top_02: its lock goes.
			ui.CLick_Right();
			Assert.Equal(("top_03", true), (ui.Top.LoadedItemId, ui.UnlockElement.activeSelf));
			ui.CLick_Left();
			Assert.Equal(("top_02", false), (ui.Top.LoadedItemId, ui.UnlockElement.activeSelf));
			// Loading the living room plays the clothing-change clip there and clears IsChanged.
			EngineLoop.RegisterScene("LivingRoom_Scene", () => { Pet(); Add<ChangeClothEffect>("ChangeClothEffect"); });
			SceneManager.LoadScene("LivingRoom_Scene");
			Step(2);
			Assert.Equal(("default-changecloth_001", false), (Object.FindObjectOfType<GLAniController>().m_currentAniClip, ChangeClothEffect.IsChanged));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void MakeUpRoomTabsBuyAndWearHeadPartsAndPantsPutTheDressAway()
		{
			SetLevel(0);
			DALPetExp.AddCoin(140);
			Item("dress_01").Active();
			var ui = HeadParts("T_hair", "T_pants");
			Assert.False(ui.DeepBackground_SelectorUI.activeSelf);
			// The first tab click selects hair: its button turns dark and the other stays shallow.
			// A second click on the same tab moves on to hair_02.
			Click(ui.Btns[0].gameObject);
			Assert.Equal(new[] { "Dark button-Saloon", "ShallowButton-Cloakroom" }, ui.Btns.Select(b => b.GetComponent<UISprite>().spriteName));
			Assert.Equal("hair_01", ui.currentLoader.LoadedItemId);
			Click(ui.Btns[0].gameObject);
			Assert.Equal("hair_02", ui.currentLoader.LoadedItemId);
			int coins = DALPetExp.GetCoinCount();
			// hair_02 costs 80, and wearing it leaves dress_01 on.
			ui.Click_Buy();
			Assert.Equal(coins - 80, DALPetExp.GetCoinCount());
			Assert.True(Item("hair_02").IsActive() && Item("dress_01").IsActive());
			// From the level-locked hair_03 back to the bought hair_02: its lock goes.
			ui.CLick_Right();
			Assert.Equal(("hair_03", true), (ui.currentLoader.LoadedItemId, ui.UnlockElement.activeSelf));
			ui.CLick_Left();
			Assert.Equal(("hair_02", false), (ui.currentLoader.LoadedItemId, ui.UnlockElement.activeSelf));
			// The pants tab sets the dress loader to dress_none. Buying pants_02 wears it with
			// dress_none and takes dress_01 off; taking pants_02 off falls back to pants_01.
			Click(ui.Btns[1].gameObject);
			Assert.Equal("dress_none", ui.Dress.LoadedItemId);
			ui.CLick_Right();
			ui.Click_Buy();
			Assert.True(Item("pants_02").IsActive() && Item("dress_none").IsActive() && !Item("dress_01").IsActive());
			Assert.Equal("default-changecloth_001", Object.FindObjectOfType<GLAniController>().m_currentAniClip);
			ui.Click_Active();
			Assert.Equal((false, "pants_01", 0.25f), (Item("pants_02").IsActive(), ui.currentLoader.LoadedItemId, Slider(ui.IfUseElement)));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void FurnitureTabsBrowseBuySwitchOffAndTheNextRoomPlaysTheChange()
		{
			SetLevel(0);
			DALPetExp.AddCoin(200);
			UIController_ChangeFurnitureScene ui = null;
			Run("Scene_ChangeFurniture", () => ui = Furniture());
			var sofa = ui.ItemLoaderList[0];
			Assert.Equal("sofa_01", sofa.LoadedItemId);
			// Selecting the bed tab lights its button and darkens the other two. Two clicks on the
			// sofa tab select it, then move from sofa_01 to sofa_02 at 200.
			Click(ui.FurnButtons[1]);
			Assert.Same(ui.ItemLoaderList[1], ui.currentLoader);
			Assert.Equal(new[] { "Dark button-Saloon", "Light button-Saloon", "Dark button-Saloon" }, ui.FurnButtons.Select(b => b.GetComponent<UISprite>().spriteName));
			Click(ui.FurnButtons[0]);
			Click(ui.FurnButtons[0]);
			Assert.Equal(("sofa_02", Term("sofa_02"), "200"), (sofa.LoadedItemId, ui.FurnitureNameLable.text, ui.Buy_FurnitureCoinsLabel.text));
			Assert.True(ui.BuyFurnitureButton.gameObject.activeSelf && !ui.UpgradeButton.activeSelf);
			int coins = DALPetExp.GetCoinCount();
			ui.Click_Buy();
			Assert.Equal(coins - 200, DALPetExp.GetCoinCount());
			Assert.True(Item("sofa_02").IsBought() && Item("sofa_02").IsActive() && ui.IfUseElement.activeSelf);
			// Taking sofa_02 off falls back to sofa_01 in the loader.
			ui.Click_Active();
			Assert.True(!Item("sofa_02").IsActive() && Item("sofa_01").IsActive() && sofa.LoadedItemId == "sofa_01");
			EngineLoop.RegisterScene("LivingRoom_Scene", () => { Pet(); Add<ChangeFurnitureEffect>("ChangeFurnitureEffect"); });
			SceneManager.LoadScene("LivingRoom_Scene");
			Step(2);
			Assert.Equal(("default-changefurniture_001", false), (Object.FindObjectOfType<GLAniController>().m_currentAniClip, ChangeFurnitureEffect.IsChanged));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void AnUpgradeTakesTheOneSlotCountsDownIsSavedRunsOnWhileClosedAndSwitchesTheFurnitureOn()
		{
			SetLevel(0);
			DALPetExp.AddCoin(650);
			UIController_ChangeFurnitureScene ui = null;
			Run("Scene_ChangeFurniture", () => ui = Furniture());
			// Two steps right on the lamp tab reach lamp_03. It offers an upgrade of 2 min 0 s
			// instead of a purchase.
			Click(ui.FurnButtons[2]);
			Right(ui, 2);
			Assert.True(ui.UpgradeButton.activeSelf && !ui.BuyFurnitureButton.gameObject.activeSelf && !ui.UnlockElement.activeSelf);
			Assert.Equal("2" + Term("Minute") + "0" + Term("Second"), ui.Upgrade_TotalMinLabel.text);
			int coins = DALPetExp.GetCoinCount();
			// The upgrade costs 250 and marks lamp_03 bought but not worn, switching the screen to
			// the countdown panel.
			ui.Click_UpgredeBuy();
			Assert.True(DALPetExp.GetCoinCount() == coins - 250 && Item("lamp_03").IsBought() && !Item("lamp_03").IsActive());
			Assert.True(ui.UpgradingTimeUI.activeSelf && !ui.ItemInforUI.activeSelf);
			// While lamp_03 holds the only slot, an upgrade of sofa_03 is refused and charges
			// nothing.
			Click(ui.FurnButtons[0]);
			Right(ui, 2);
			ui.Click_UpgredeBuy();
			Assert.True(!Item("sofa_03").IsBought() && DALPetExp.GetCoinCount() == coins - 250);
			Click(ui.FurnButtons[2]);
			ui.CLick_Left(); ui.CLick_Right();   // from the locked lamp_02 to the bought lamp_03
			Assert.Equal(("lamp_03", false), (ui.currentLoader.LoadedItemId, ui.UnlockElement.activeSelf));
			var keeper = Object.FindObjectOfType<ItemUpgradeController>();
			// Each round moves the keeper's last tick back 2.5 s and steps 15 frames. Twelve
			// rounds take about 30 s off the 120, leaving 85 to 90 s. That is shown as 1 minute
			// and left - 60 seconds and stored under upgradeTime in the save.
			for (int i = 0; i < 12; i++) { keeper._lastTime = keeper._lastTime.AddSeconds(-2.5); Step(15); }
			int left = ItemUpgradeController.GetSecondsToCompelete("lamp_03");
			Assert.InRange(left, 85, 90);
			Assert.Equal("1" + Term("Minute") + (left - 60) + Term("Second"), ui.L_TimeCountShow.text);
			Assert.Equal(left, (int)DB.DBJsonStorage.LoadConfig(Iuc)["upgradeTime"]["lamp_03"]);

			// The game stays closed for 100 s; the next run finishes the upgrade in the room.
			EngineLoop.Reset();
			var save = DB.DBJsonStorage.LoadConfig(Iuc);
			save["lastTime"] = DateTime.Now.AddSeconds(-100).ToString("yyyy-MM-dd HH:mm:ss");
			DB.DBJsonStorage.SaveConfig(Iuc, save);
			ActivedItemPrefabLoader lamp = null;
			ParticleSystem fx = null;
			Run("LivingRoom_Scene", () => { lamp = Loader("T_furn_lamp"); fx = Go<ParticleSystem>("shengjitexiao"); fx.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("up", 9000, 1, 9000, false); });
			// On this run the countdown finishes, wears lamp_03, plays the upgrade particle and
			// sound, and sets IsChanged.
			Step(30);
			Assert.False(ItemUpgradeController.IsUpgrading("lamp_03"));
			Assert.True(Item("lamp_03").IsActive() && fx.isPlaying && fx.GetComponent<AudioSource>().isPlaying && ChangeFurnitureEffect.IsChanged);
			Assert.Equal("lamp_03", lamp.LoadedItemId);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void AnUpgradeDueInTheRoomWhereTheKeepersStartSwitchesTheFurnitureOnWithNoEffectThere()
		{
			// lamp_03 is bought but not worn, with a 10 s upgrade whose last tick was 100 s ago.
			// The keepers are created in the room itself rather than in a first scene.
			Item("lamp_03").Buy();
			var save = new LitJson.JsonData();
			save["lastTime"] = DateTime.Now.AddSeconds(-100).ToString("yyyy-MM-dd HH:mm:ss");
			save["upgradeTime"] = new LitJson.JsonData();
			save["upgradeTime"]["lamp_03"] = 10;
			DB.DBJsonStorage.SaveConfig(Iuc, save);
			NewRun(typeof(ItemUpgradeController), typeof(UpgradingMessage));
			ActivedItemPrefabLoader lamp = null;
			EngineLoop.RegisterScene("LivingRoom_Scene", () => { new GameObject("Keepers", typeof(ItemUpgradeController), typeof(UpgradingMessage)); lamp = Loader("T_furn_lamp"); });
			SceneManager.LoadScene("LivingRoom_Scene");
			Step(30);
			Assert.True(Item("lamp_03").IsActive());
			Assert.Equal("lamp_03", lamp.LoadedItemId);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData("cloth", "top_03", 2)]
		[InlineData("head", "hair_03", 2)]
		[InlineData("furniture", "lamp_02", 1)]
		public void ALevelLockedItemIsRefusedByBuyAndLockBuyTakesThreeTimesItsPrice(string screen, string id, int steps)
		{
			// Coins are set to one less than three times the unlock price.
			SetLevel(0);
			DALPetExp.SubCoin(DALPetExp.GetCoinCount());
			int price = Item(id).UnlockCoins;
			DALPetExp.AddCoin(3 * price - 1);
			dynamic ui;
			if (screen == "cloth") ui = Cloak(out _);
			else if (screen == "head") { var h = HeadParts("T_hair"); Click(h.Btns[0].gameObject); ui = h; }
			else { UIController_ChangeFurnitureScene f = null; Run("Scene_ChangeFurniture", () => f = Furniture()); Click(f.FurnButtons[2]); ui = f; }
			// The steps reach the level-locked item on each screen type.
			Right(ui, steps);
			Assert.Equal(id, (string)ui.currentLoader.LoadedItemId);
			Assert.True(((GameObject)ui.UnlockElement).activeSelf);
			// Buy is refused for a level-locked item, and LockBuy too while one coin short.
			ui.Click_Buy();
			ui.Click_LockBuy();
			Assert.False(Item(id).IsBought());
			// Only screens whose LockedUI got labels from Wire are checked for the required level
			// and the tripled price.
			if (screen != "cloth")
				Assert.Equal(new[] { Term("UnlockLevel") + " " + Item(id).UnlockLevel, (3 * price).ToString() }, ((GameObject)ui.LockedUI).GetComponentsInChildren<UILabel>().Select(l => l.text));
			// With the last coin added, LockBuy buys and wears the item and spends every coin.
			DALPetExp.AddCoin(1);
			ui.Click_LockBuy();
			Assert.True(Item(id).IsBought() && Item(id).IsActive() && DALPetExp.GetCoinCount() == 0);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void TestUpgradeFurStartCountTogglesItsCountdown()
		{
			var panel = Go("UpgradePanel");
			// A four-count countdown under a panel it hides when done.
			var t = Go<TestUpgradeFur>("Count", panel.transform);
			(t.CountTotal, t.L_TimeCountShow, t.P_TimeProgressBar, t.UpgradeEffect) = (4, L("TimeLeft"), Go<UIProgressBar>("Bar"), Go<ParticleSystem>("Effect"));
			Step();
			// After one step the label shows "3秒" and the bar a quarter. A second StartCount holds
			// the count over three steps, and a third lets it finish, which plays the effect and
			// hides the panel.
			t.StartCount();
			Step(1, 1.5f);
			Assert.Equal(("3秒", 0.25f), (t.L_TimeCountShow.text, t.P_TimeProgressBar.value));
			t.StartCount();
			Step(3, 1.5f);
			Assert.Equal("3秒", t.L_TimeCountShow.text);
			t.StartCount();
			Step(3, 1.5f);
			Assert.True(t.UpgradeEffect.isPlaying && !panel.activeSelf);
		}

		[Fact]
		public void HintPanelsShowOneAtATimeOnceUntilRearmedAndFadeAfterFiveSeconds()
		{
			var tips = Add<TipBombBoxScirpt>("TipBombBox");
			GameObject Panel(string name, EventDelegate.Callback end)
			{
				var p = Go<UISprite>(name).gameObject;
				p.AddComponent<TweenScale>().enabled = false;
				var fade = p.AddComponent<TweenAlpha>();
				(fade.to, fade.enabled) = (0f, false);
				fade.onFinished.Add(new EventDelegate(end));
				p.SetActive(false);
				return p;
			}
			var clean = tips._panel_obj_calen = Panel("Clean", tips.PanelCleanEnd);
			tips._panel_obj_beau = Panel("Beauty", tips.PanelBeauEnd);
			tips._panel_obj_sleep = Panel("Sleep", tips.PanelSleepEnd);
			var eat = tips._panel_obj_eat = Panel("Eat", tips.PanelEatEnd);
			// Showing one hint hides the hint already shown. A hidden hint will not show again
			// until PanelShowEat(true) rearms it; then it stays 150 frames and fades within 40
			// more, ending inactive with alpha back at 1.
			tips.PanelShowClean();
			Assert.True(clean.activeSelf);
			tips.PanelShowEat();
			Assert.True(eat.activeSelf && !clean.activeSelf);
			tips.PanelHideEat();
			tips.PanelShowEat();
			Assert.False(eat.activeSelf);
			tips.PanelShowEat(true);
			Step(150);
			Assert.True(eat.activeSelf);
			Step(40);
			Assert.True(!eat.activeSelf && eat.GetComponent<UISprite>().alpha == 1f);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void GameShowCarouselPagesAndDownloadsAndTheBackKeyClosesIt()
		{
			NewRun(typeof(InitController));
			UIGameShow show = null;
			EngineLoop.RegisterScene("LivingRoom_Scene", () =>
			{
				Add<InitController>("InitController");
				Add<AdsControl>("AdsControl")._buttonads = Go<BoxCollider>("AdsButton").gameObject;
				show = Add<UIGameShow>("GameShow");
				show.obj = Go("GameShowPanel");
				show.sprite_bg = Enumerable.Range(0, 4).Select(i => Go<UI2DSprite>("Game" + i, show.obj.transform)).ToArray();
				foreach (var s in show.sprite_bg) s.gameObject.AddComponent<TweenPosition>();
				show.sprite_down_point = Enumerable.Range(0, 4).Select(i => Go<UISprite>("Dot" + i, show.obj.transform)).ToArray();
				show.down_point = new[] { Dot("Point"), Dot("Point-Light") };
				show.obj.SetActive(false);
			});
			SceneManager.LoadScene("LivingRoom_Scene");
			Step(3);
			// Show opens four pages with the front one at depth 40 and the others at 39, and takes
			// the banner off screen. Right brings page 1 to the front at 60, with the others at
			// 59, and lights its dot.
			show.Show();
			Assert.True(show.IsShow && show.obj.activeSelf && !GoogleMobileAd.Banners[0].IsOnScreen);
			Assert.Equal(new[] { 40, 39, 39, 39 }, show.sprite_bg.Select(s => s.depth));
			show.Right();
			Assert.Equal(new[] { 59, 60, 59, 59 }, show.sprite_bg.Select(s => s.depth));
			Assert.Equal(new[] { "Point", "Point-Light", "Point", "Point" }, show.sprite_down_point.Select(s => s.spriteName));
			// Two Lefts wrap around to page 3, which slides in from x = -960.
			show.Left(); show.Left();
			Assert.Equal(60, show.sprite_bg[3].depth);
			Assert.Equal(new Vector3(-960, 0, 0), show.sprite_bg[3].GetComponent<TweenPosition>().from);
			// DownLoad opens a market URI through an Android startActivity call.
			show.DownLoad();
			Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("startActivity") && c.Contains("market://details?id=com.lily.talking.puppy"));
			// Escape held for one frame closes the panel without quitting and puts the banner
			// back; Show1 opens the panel with the banner left on screen.
			Input.SetKey(KeyCode.Escape, true);
			Step();
			Input.SetKey(KeyCode.Escape, false);
			Assert.True(!show.IsShow && !show.obj.activeSelf && !Application.QuitCalled && GoogleMobileAd.Banners[0].IsOnScreen);
			show.Show1();
			Assert.True(show.IsShow && show.obj.activeSelf && GoogleMobileAd.Banners[0].IsOnScreen);
			Assert.Empty(Exceptions);
		}
	}
}
