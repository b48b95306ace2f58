/*
 * Checks the food store and pick-food screens: a type button chosen in the store is carried
 * through the static FoodStore_UIController.CurrentPage into the pick-food scene, which centres
 * that page, locks pages above the pet's level and shows a food card whose Buy trades coins for
 * one item. Both scenes are built in code from bare objects and registered with EngineLoop. Coins
 * persist between tests, so the constructor loads and records the balance and Dispose tops it back
 * up if a test spent any.
 */
using DAL;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The food store's type buttons, the pick-food pages and the food cards.</summary>
	public class FoodStoreTests : GameTest
	{
		/// <summary>
		/// Order matters: each page gets its index from this array, so the meal page is index 1.
		/// </summary>
		static readonly string[] Types = { "T_food_fruit", "T_food_meal", "T_food_dessert" };
		readonly int savedCoins;

		public FoodStoreTests()
		{
			// Loaded first so the balance read next is the saved one.
			DALPetExp.Load();
			savedCoins = DALPetExp.GetCoinCount();
		}

		public override void Dispose()
		{
			// Only coins spent are refunded; coins a test added are left.
			if (DALPetExp.GetCoinCount() < savedCoins) DALPetExp.AddCoin(savedCoins - DALPetExp.GetCoinCount());
			base.Dispose();
		}

		static void BuildStore()
		{
			new GameObject("FoodStore").AddComponent<FoodStore_UIController>();
			foreach (string t in Types)
			{
				var button = new GameObject(t);
				button.AddComponent<UIEventListener>();
				// Each button's Sprite gets "<type>_icon", so a lock sprite showing instead proves
				// the store replaced it.
				Child(button, "Sprite").AddComponent<UISprite>().spriteName = t + "_icon";
			}
		}

		/// <summary>The pick-food scene: one LockFoodUI page per type in a centred scroll view, a food card on the meal page.</summary>
		static void BuildPickFood()
		{
			var view = new GameObject("Scroll View");
			// The 720-wide clip region sets the page width: index 1 centres at x = -720, index 0
			// at 0.
			view.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 720, 1280);
			view.AddComponent<UIScrollView>();
			var grid = Child(view, "Grid");
			grid.AddComponent<UIWrapContent>();
			grid.AddComponent<UICenterOnChild>();
			for (int i = 0; i < Types.Length; i++)
			{
				var page = Child(grid, Types[i]);
				page.AddComponent<UICenterOnClick>();
				Child(page, "UISlicedSprite_Background").AddComponent<UI2DSprite>();
				var locked = Child(page, "Locked");
				locked.AddComponent<UI2DSprite>();
				Child(Child(Child(locked, "1-Sprite-greenBG"), "2-Sprite-transparentBG"), "Label").AddComponent<UILabel>();
				page.AddComponent<LockFoodUI>().index = i;
			}
			// The rice card sits on the meal page, so its labels exist only after BuildPickFood.
			var card = Child(GameObject.Find("T_food_meal"), "Card_F_rice");
			Child(Child(card, "Sprite - CostCoinsNumber"), "Label - CostCoinsNumber").AddComponent<UILabel>();
			Child(Child(card, "Sprite - AddEatingDegree"), "Label - AddEatingDegree").AddComponent<UILabel>();
			var food = Child(card, "Food");
			var loader = food.AddComponent<PickFoodLoader>();
			loader._UISprite_Food = food.AddComponent<UISprite>();
			loader._FoodItemId = "F_rice";
			new GameObject("PickFood").AddComponent<PickFood_CenterOnStart>()._sprite_bg = new GameObject("Sprite_bg");
			// Clicking this slider is expected to centre the fruit page.
			new GameObject("ToFruit").AddComponent<PickFood_PageSlider>()._target = GameObject.Find("T_food_fruit").transform;
		}

		static void RegisterBuyOne()
		{
			EngineLoop.RegisterPrefab("BuyOne", () => { var g = new GameObject("BuyOne"); g.AddComponent<UISprite>(); return g; });
		}

		static UILabel Label(string path) => GameObject.Find("Card_F_rice").transform.Find(path).GetComponent<UILabel>();

		[Fact]
		public void StoreButtonOpensItsPageWhereACardBuysTheFood()
		{
			// At level 1 the dessert page is expected to be locked until level 3.
			SetLevel(1);
			// 100 coins cover the 15-coin rice bought later.
			if (DALPetExp.GetCoinCount() < 100) DALPetExp.AddCoin(100);
			RegisterBuyOne();
			EngineLoop.RegisterScene("Scene_FoodStore", BuildStore);
			EngineLoop.RegisterScene("Scene_PickFood", BuildPickFood);
			SceneManager.LoadScene("Scene_FoodStore");
			Step(2);

			Assert.Equal("Lock-Upgradeawards", GameObject.Find("T_food_dessert").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
			Assert.Equal("T_food_meal_icon", GameObject.Find("T_food_meal").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
			Assert.Equal("T_food_fruit_icon", GameObject.Find("T_food_fruit").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
			Click(GameObject.Find("T_food_meal"));
			Assert.Equal("T_food_meal", FoodStore_UIController.CurrentPage);
			// The click sets CurrentPage and the pick-food scene is expected to load within three
			// frames; ten more let the page centre.
			Assert.True(StepUntilScene("Scene_PickFood", 3));
			Step(10);

			// Centred on the meal page (index 1 of 720-wide pages); only the dessert page is locked.
			var center = Object.FindObjectOfType<UICenterOnChild>();
			Assert.Equal("T_food_meal", center.centeredObject.name);
			Assert.Equal(-720f, GameObject.Find("Scroll View").transform.localPosition.x, 3);
			Assert.False(Object.FindObjectOfType<PickFood_CenterOnStart>()._sprite_bg.activeSelf);
			Assert.False(GameObject.Find("T_food_meal").transform.Find("Locked").gameObject.activeSelf);
			var dessertLock = GameObject.Find("T_food_dessert").transform.Find("Locked");
			Assert.True(dessertLock.gameObject.activeSelf);
			Assert.Equal("Unlocks at level 3", dessertLock.Find("1-Sprite-greenBG/2-Sprite-transparentBG/Label").GetComponent<UILabel>().text);
			GameObject.Find("ToFruit").GetComponent<PickFood_PageSlider>().Click();
			Assert.Equal("T_food_fruit", center.centeredObject.name);
			Assert.Equal(0f, GameObject.Find("Scroll View").transform.localPosition.x, 3);

			// The card shows the rice: sprite, price and the hunger gain of E_EatItem:F_rice.
			var loader = Object.FindObjectOfType<PickFoodLoader>();
			Assert.Equal("F_rice", loader._UISprite_Food.spriteName);
			Assert.Equal("15", Label("Sprite - CostCoinsNumber/Label - CostCoinsNumber").text);
			Assert.Equal("+30%", Label("Sprite - AddEatingDegree/Label - AddEatingDegree").text);

			var rice = DALPetItem.GetObjById("F_rice");
			int count = rice.GetBoughtCount(), coins = DALPetExp.GetCoinCount(), acc = DALPetExp.GetEXPAccelerator();
			loader.Buy();
			Assert.Equal(count + 1, rice.GetBoughtCount());
			Assert.Equal(coins - 15, DALPetExp.GetCoinCount());
			// The accelerator rises by one and wraps past 100: at 100 it becomes 101 − 100 = 1.
			Assert.Equal(acc + 1 > 100 ? acc + 1 - 100 : acc + 1, DALPetExp.GetEXPAccelerator());
			var effect = loader.transform.Find("BuyOne(Clone)");
			Assert.NotNull(effect);
			Assert.Equal(new Vector3(0, 290, 0), effect.localPosition);
			Assert.Empty(Exceptions);
		}

		[Theory]
		[InlineData(-1, false)]
		[InlineData(0, true)]
		public void BuyingNeedsAtLeastThePrice(int spare, bool bought)
		{
			int price = DALPetItem.GetObjById("F_rice").UnlockCoins;
			int balance = DALPetExp.GetCoinCount();
			// Balance is set to exactly price + spare, by adding or subtracting coins: spare −1 is
			// one coin short, spare 0 is exactly enough.
			if (balance < price + spare) DALPetExp.AddCoin(price + spare - balance);
			else DALPetExp.SubCoin(balance - (price + spare));
			Assert.Equal(price + spare, DALPetExp.GetCoinCount());
			RegisterBuyOne();
			BuildPickFood();
			Step(2);

			var rice = DALPetItem.GetObjById("F_rice");
			int count = rice.GetBoughtCount();
			var loader = Object.FindObjectOfType<PickFoodLoader>();
			loader.Buy();
			Assert.Equal(bought ? count + 1 : count, rice.GetBoughtCount());
			// A successful buy leaves only the spare coins; a refused one leaves the balance
			// untouched.
			Assert.Equal(bought ? spare : price + spare, DALPetExp.GetCoinCount());
			Assert.Equal(bought, loader.transform.Find("BuyOne(Clone)") != null);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void UnknownFoodOrPageLeavesTheScreenAsItIs()
		{
			// No page has this id, so nothing should be centred.
			FoodStore_UIController.CurrentPage = "T_no_such_page";
			BuildPickFood();
			var loader = Object.FindObjectOfType<PickFoodLoader>();
			loader._FoodItemId = "F_no_such_food";
			// Preset so the test can see that an unknown food leaves the card's labels alone.
			Label("Sprite - CostCoinsNumber/Label - CostCoinsNumber").text = "?";
			int coins = DALPetExp.GetCoinCount();
			Step(10);

			Assert.Equal("?", Label("Sprite - CostCoinsNumber/Label - CostCoinsNumber").text);
			Assert.Null(loader._UISprite_Food.spriteName);
			loader.Buy();
			Assert.Equal(coins, DALPetExp.GetCoinCount());
			// With an unknown page nothing is centred and the view stays at x = 0.
			Assert.Null(Object.FindObjectOfType<UICenterOnChild>().centeredObject);
			Assert.Equal(0f, GameObject.Find("Scroll View").transform.localPosition.x, 3);
			Assert.False(Object.FindObjectOfType<PickFood_CenterOnStart>()._sprite_bg.activeSelf);
			Assert.Empty(Exceptions);
		}
	}
}
