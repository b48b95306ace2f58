/*
 * Drives the dining room's feeding screen end to end: each test empties and restocks the food
 * shelf through the data layer, sets hunger, builds the scene from prefabs registered in code,
 * then taps, drags or reparents food buttons. It checks the shelf labels, saved item counts,
 * hunger, the pet's clip and the objects spawned. Hunger and the static UICamera.hoveredObject
 * outlive a test, so the constructor records hunger and Dispose restores both.
 */
using System.Collections.Generic;
using System.Linq;
using DAL;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The dining room's food shelf feeds the pet by tap, drag or drop.</summary>
	public class FeedTests : GameTest
	{
		/// <summary>
		/// Hunger reads back on a 0–100 scale but is set through a 0–1 value:
		/// DebugSetNormalizedValue(0.5f) makes GetValue return 50.
		/// </summary>
		readonly DALPetStatus hunger = DALPetStatus.GetObjById("S_hunger");
		readonly float savedHunger;

		/// <summary>
		/// Taken before any test touches hunger, so Dispose can write it back as savedHunger /
		/// 100f.
		/// </summary>
		public FeedTests() { savedHunger = hunger.GetValue(); }

		public override void Dispose()
		{
			// Looked up again rather than through the field, as the tap test does after
			// DALPetStatus.ReLoad.
			DALPetStatus.GetObjById("S_hunger").DebugSetNormalizedValue(savedHunger / 100f);
			// Drag and the tap test leave this static pointing at a scene object, so it is cleared
			// before the next test.
			UICamera.hoveredObject = null;
			base.Dispose();
		}

		/// <summary>
		/// The click is wired to FoodButtonClick and the drag component is added, so one object
		/// serves both tap and drag; it is used alone as a prefab and inside the FoodUI row.
		/// </summary>
		static GameObject FoodButton()
		{
			var b = new GameObject("Control - Colored Button - FoodPic");
			b.AddComponent<UISprite>();
			b.AddComponent<BoxCollider>();
			EventDelegate.Add(b.AddComponent<UIButton>().onClick, b.AddComponent<FoodSpriteButton_DiningRoom>().FoodButtonClick);
			b.AddComponent<DiningRoomDragAndDropItem>();
			return b;
		}

		/// <summary>Empties the food shelf's data, then buys each food given once.</summary>
		static void StockFoods(params string[] ids)
		{
			// Eating each bought food until its count is zero leaves the shelf empty; buying an id
			// twice then stocks two, which the tap test reads as "2".
			var bought = new List<DALPetItem>();
			DALItemType.GetObjById("T_food").FillBoughtItemList(bought, 20);
			foreach (var i in bought) while (i.GetBoughtCount() > 0) i.Eat();
			foreach (string id in ids) DALPetItem.GetObjById(id).Buy();
		}

		/// <summary>The dining room as its scene joins it: pet, shelf in a scroll view, arrows, drop container, face mask.</summary>
		static EatFoodUIController_DiningRoom OpenDiningRoom()
		{
			// Each top item's resource id resolves to a small body holding children named f05 and
			// PelvisRoot.
			foreach (var top in DALItemType.GetObjById("T_top").GetItemList())
				EngineLoop.RegisterPrefab(top.ResourceId, () => { var g = new GameObject("body"); Child(g, "f05"); Child(g, "PelvisRoot"); return g; });
			EngineLoop.RegisterPrefab("test/FoodUI", () =>
			{
				var row = new GameObject("FoodUI");
				FoodButton().transform.parent = row.transform;
				// This label path is the one CountOn reads for the shelf count.
				Child(Child(Child(row, "UISlicedSprite - Dish"), "Sprite - FoodNumber - Background"), "FoodNumber_Label").AddComponent<UILabel>();
				return row;
			});
			// The shelf shows this row once every food is gone, found as "Item 0_NoFood(Clone)".
			EngineLoop.RegisterPrefab("test/NoFood", () => new GameObject("Item 0_NoFood"));
			EngineLoop.RegisterPrefab("Control - Colored Button - FoodPic", FoodButton);
			// The flying copy spawned on eating; the tap test reads its Sprite's name and its
			// TweenPosition target.
			EngineLoop.RegisterPrefab("EatOne", () =>
			{
				var g = new GameObject("EatOne");
				var s = Child(g, "Sprite");
				s.AddComponent<UISprite>();
				s.AddComponent<TweenPosition>();
				return g;
			});
			EngineLoop.RegisterScene("DiningRoom_Scene", () =>
			{
				new GameObject("Pet").AddComponent<GLAniController>();
				var view = new GameObject("Scroll View");
				view.AddComponent<UIPanel>();
				view.AddComponent<UIScrollView>();
				var shelf = Child(view, "FoodGrid");
				shelf.AddComponent<UIGrid>();
				// 130 is the distance one arrow click moves the scroll view, checked in the
				// scrolling test.
				shelf.AddComponent<UIWrapContent>().itemSize = 130;
				var ctl = shelf.AddComponent<EatFoodUIController_DiningRoom>();
				ctl.FoodUI = Resources.Load<GameObject>("test/FoodUI");
				ctl.NoFoodUI = Resources.Load<GameObject>("test/NoFood");
				ctl.FoodMoveButtons = new GameObject("FoodMoveButtons");
				ctl.middle = new GameObject("Middle");
				// The flying copy's tween is expected to end here, at (0, 300, 0).
				new GameObject("EatedFoodContainer").transform.localPosition = new Vector3(0, 300, 0);
				// Starts disabled; a drag start enables it and the drag end disables it again.
				new GameObject("MaskTouchFace").AddComponent<BoxCollider>().enabled = false;
			});
			SceneManager.LoadScene("DiningRoom_Scene");
			// Two frames pass so the scene loads and the controller builds its rows before they
			// are looked up.
			Step(2);
			return Object.FindObjectOfType<EatFoodUIController_DiningRoom>();
		}

		/// <summary>
		/// Rows are found by food id, so a row gone from the shelf makes this throw.
		/// </summary>
		static GameObject Button(EatFoodUIController_DiningRoom ctl, string id) => ctl.transform.Find(id).GetComponentInChildren<FoodSpriteButton_DiningRoom>().gameObject;
		static string CountOn(EatFoodUIController_DiningRoom ctl, string id) => ctl.transform.Find(id + "/UISlicedSprite - Dish/Sprite - FoodNumber - Background/FoodNumber_Label").GetComponent<UILabel>().text;
		/// <summary>
		/// Takes the last saved model entry for the id, the count written by the latest eat.
		/// </summary>
		static int SavedCount(string id) => Model.MWPetItem.GetList().Last(m => m.ItemId == id).BoughtCount;
		static string PetClip() => Object.FindObjectOfType<GLAniController>().m_currentAniClip;

		static void Drag(GameObject item, GameObject surface)
		{
			item.SendMessage("OnDragStart");
			// A 200-unit upward move lifts the item off its slot before it is dropped.
			item.SendMessage("OnDrag", new Vector2(0, 200));
			// Set between the move and the end so the drop lands on the given surface.
			UICamera.hoveredObject = surface;
			item.SendMessage("OnDragEnd");
		}

		[Fact]
		public void TapAndDragFeedHerUntilTheShelfIsEmpty()
		{
			StockFoods("F_apple", "F_apple");
			hunger.DebugSetNormalizedValue(0.5f);
			var ctl = OpenDiningRoom();
			Assert.Equal("2", CountOn(ctl, "F_apple"));
			Assert.Equal("F_apple", Button(ctl, "F_apple").GetComponent<UISprite>().spriteName);
			Assert.False(ctl.FoodMoveButtons.activeSelf);
			float exp = DALPetExp.GetEXPofLevel();

			// A tap eats one: count, save, status, experience, chewing, and the flying copy.
			Click(Button(ctl, "F_apple"));
			Assert.Equal("1", CountOn(ctl, "F_apple"));
			Assert.Equal(1, SavedCount("F_apple"));
			// 50 before the apple, 60 after, so one apple is expected to add 10.
			Assert.Equal(60f, hunger.GetValue(), 3);
			// Reloading and reading again checks that the new hunger was saved, not just held in
			// memory.
			DALPetStatus.ReLoad();
			Assert.Equal(60f, DALPetStatus.GetObjById("S_hunger").GetValue(), 3);
			Assert.True(DALPetExp.GetEXPofLevel() > exp);
			Assert.Contains(PetClip(), new[] { "eat-chew_001", "eat-chew_002", "eat_end" });
			var flying = GameObject.Find("EatOne(Clone)");
			Assert.Equal("F_apple", flying.transform.Find("Sprite").GetComponent<UISprite>().spriteName);
			Assert.Equal(new Vector3(0, 300, 0), flying.transform.Find("Sprite").GetComponent<TweenPosition>().to);
			Step(2);

			// The fresh button, dragged onto the container, eats the last one and the row leaves the shelf.
			var mask = GameObject.Find("MaskTouchFace").GetComponent<BoxCollider>();
			var button = Button(ctl, "F_apple");
			button.SendMessage("OnDragStart");
			Assert.True(mask.enabled);
			UICamera.hoveredObject = GameObject.Find("EatedFoodContainer");
			// No OnDrag comes between start and end here; the drop alone on the container still
			// eats.
			button.SendMessage("OnDragEnd");
			Assert.False(mask.enabled);
			Assert.Equal(0, SavedCount("F_apple"));
			// A second apple takes hunger from 60 to 70.
			Assert.Equal(70f, DALPetStatus.GetObjById("S_hunger").GetValue(), 3);
			// The emptied row is expected to leave the shelf within three frames, replaced by the
			// no-food row.
			Step(3);
			Assert.Null(ctl.transform.Find("F_apple"));
			Assert.NotNull(ctl.transform.Find("Item 0_NoFood(Clone)"));
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(99.3f, true)]
		[InlineData(99.1f, false)]
		public void AlmostFullRefusesTapsAndDrops(float value, bool refused)
		{
			StockFoods("F_banana", "F_banana", "F_banana");
			hunger.DebugSetNormalizedValue(value / 100f);
			var ctl = OpenDiningRoom();

			Button(ctl, "F_banana").GetComponent<FoodSpriteButton_DiningRoom>().FoodButtonClick();
			Assert.Equal(refused ? "3" : "2", CountOn(ctl, "F_banana"));
			Assert.Equal(refused ? 3 : 2, DALPetItem.GetObjById("F_banana").GetBoughtCount());
			Assert.Equal(refused, PetClip() == "eat-refuse_001");
			Step(2);
			// Reset because an accepted tap has already raised hunger; the drag must meet the same
			// starting value.
			hunger.DebugSetNormalizedValue(value / 100f);
			var button = Button(ctl, "F_banana");
			Drag(button, GameObject.Find("EatedFoodContainer"));
			// Refused keeps all three; accepted goes from 2 after the tap to 1.
			Assert.Equal(refused ? 3 : 1, DALPetItem.GetObjById("F_banana").GetBoughtCount());
			// A refused drop sends the button back to its shelf slot.
			if (refused) Assert.Equal(new Vector3(0, 48, 0), button.transform.localPosition);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void DropOffTheContainerPutsTheFoodBack()
		{
			StockFoods("F_apple");
			hunger.DebugSetNormalizedValue(0.5f);
			var ctl = OpenDiningRoom();
			var button = Button(ctl, "F_apple");
			// Any surface other than the container counts as a miss, so nothing is eaten.
			Drag(button, new GameObject("Floor"));
			Assert.Equal(new Vector3(0, 48, 0), button.transform.localPosition);
			Assert.Equal(1, DALPetItem.GetObjById("F_apple").GetBoughtCount());
			Assert.Equal("1", CountOn(ctl, "F_apple"));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void MoreThanThreeFoodsScrollWithArrowsUntilOneRunsOut()
		{
			StockFoods("F_water", "F_apple", "F_banana", "F_rice");
			hunger.DebugSetNormalizedValue(0.5f);
			var ctl = OpenDiningRoom();
			// Four foods are more than the shelf shows at once, so the arrows and wrapping are on.
			Assert.True(ctl.FoodMoveButtons.activeSelf);
			Assert.True(ctl.GetComponent<UIWrapContent>().enabled);
			var panel = GameObject.Find("Scroll View").transform;
			float x = panel.localPosition.x;
			ctl.Right_Click();
			// One Right_Click moves the view by the 130 itemSize: x becomes x + 130, and
			// Left_Click brings it back.
			Assert.Equal(x + 130, panel.localPosition.x, 3);
			ctl.Left_Click();
			Assert.Equal(x, panel.localPosition.x, 3);
			// Rows laid out left to right come in id order, whatever order they were bought in.
			Assert.Equal(new[] { "F_apple", "F_banana", "F_rice", "F_water" },
				Enumerable.Range(0, 4).Select(i => ctl.transform.GetChild(i)).OrderBy(t => t.localPosition.x).Select(t => t.name));

			// Water was bought once, so this tap removes its row; three rows are left and the
			// arrows hide.
			Button(ctl, "F_water").GetComponent<FoodSpriteButton_DiningRoom>().FoodButtonClick();
			Step(2);
			Assert.Equal(3, ctl.transform.childCount);
			Assert.False(ctl.FoodMoveButtons.activeSelf);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void FoodLandingInTheContainerIsEatenOnceEachUntilTheLast()
		{
			StockFoods("F_apple", "F_apple");
			hunger.DebugSetNormalizedValue(0.5f);
			var ctl = OpenDiningRoom();
			var container = GameObject.Find("EatedFoodContainer");
			// With DestroyEatedFood on the container, a button parented under it is eaten and
			// removed.
			container.AddComponent<DestroyEatedFood>();
			Button(ctl, "F_apple").transform.parent = container.transform;
			// Five frames let the container eat the food and the shelf count update.
			Step(5);
			Assert.Equal(1, DALPetItem.GetObjById("F_apple").GetBoughtCount());
			Assert.Equal(60f, hunger.GetValue(), 3);
			Assert.Equal(0, container.transform.childCount);
			Assert.Equal("1", CountOn(ctl, "F_apple"));

			Button(ctl, "F_apple").transform.parent = container.transform;
			Step(5);
			Assert.Equal(0, DALPetItem.GetObjById("F_apple").GetBoughtCount());
			Assert.Equal(70f, hunger.GetValue(), 3);
			Assert.Equal(0, container.transform.childCount);
			// The second landing eats the last apple, so the row leaves the shelf.
			Assert.Null(ctl.transform.Find("F_apple"));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void PictureShowFillsItsGridFromTheFoodAtlas()
		{
			var show = Add<FoodPictureShow_DiningRoom>("FoodPictureShow");
			show.FoodUIGrid = Add<UIGrid>("Grid");
			EngineLoop.RegisterPrefab("test/Picture", () => { var g = new GameObject("Picture"); Child(g, "Control - Colored Button").AddComponent<UISprite>(); return g; });
			show.FoodUI = Resources.Load<GameObject>("test/Picture");
			show.FoodSpriteName = "F_cake";
			Step();
			// Each call adds one picture to the grid, so two calls leave two children.
			show.InitTheShowObject(1, "ignored");
			show.InitTheShowObject(1, "ignored");
			var grid = show.FoodUIGrid.transform;
			Assert.Equal(2, grid.childCount);
			var sprite = grid.GetChild(1).Find("Control - Colored Button").GetComponent<UISprite>();
			Assert.Equal("F_cake", sprite.spriteName);
			Assert.NotNull(sprite.atlas);
			// The second picture is expected to sit at x = 200.
			Assert.Equal(200f, grid.GetChild(1).localPosition.x, 3);
			// FoodNumber is not public, so it is read by reflection.
			var number = typeof(FoodPictureShow_DiningRoom).GetField("FoodNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// Three decrements after two pictures are expected to leave the unsigned count at 0u,
			// not wrap it.
			for (int i = 0; i < 3; i++) show.DecreaseFoodNumber();
			Assert.Equal(0u, number.GetValue(show));
			Assert.Empty(Exceptions);
		}
	}
}
