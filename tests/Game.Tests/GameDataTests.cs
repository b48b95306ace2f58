/*
 * Tests the pet game's data layer against its real save files and pet database: encrypted saves,
 * item buying and wearing, experience and levels, coins, statuses, the item type tree, the prefab
 * cache, item index stepping and events. The DAL classes keep static state between tests, so most
 * tests run inside a Saves scope that snapshots the pi, pe and ps files and reloads the DAL
 * afterwards. Tests that change item state undo it in finally blocks. SetExp starts a test from a
 * known pe save written through the game's own storage. PetSql reads or plants t_PetItem rows
 * directly, behind the DAL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DAL;
using LitJson;
using Model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameDataTests : GameTest
	{
		/// <summary>
		/// Every save path in these tests is a bare file name joined onto
		/// Application.persistentDataPath.
		/// </summary>
		static string SavePath(string file) { return Path.Combine(Application.persistentDataPath, file); }

		/// <summary>Keeps the pi/pe/ps save files as they were before a test and reloads them after it.</summary>
		sealed class Saves : IDisposable
		{
			/// <summary>
			/// The tests pair these files with DALPetInfo, DALPetExp and DALPetStatus, in that
			/// order.
			/// </summary>
			static readonly string[] Files = { "pi", "pe", "ps" };
			readonly Dictionary<string, byte[]> bytes = new Dictionary<string, byte[]>();
			public Saves()
			{
				// The three classes load before their files are read, so the snapshot comes after
				// any loading they do.
				DALPetInfo.Load(); DALPetExp.Load(); DALPetStatus.Load();
				foreach (var f in Files) bytes[f] = File.ReadAllBytes(SavePath(f));
			}
			public void Dispose()
			{
				// Restoring only the bytes is not enough: ReLoad makes the static in-memory state
				// match the restored files again, otherwise the next test would see this test's
				// values.
				foreach (var f in Files) File.WriteAllBytes(SavePath(f), bytes[f]);
				DALPetInfo.ReLoad(); DALPetExp.ReLoad(); DALPetStatus.ReLoad();
			}
		}

		/// <summary>Writes a pe save through the game's storage and reloads it.</summary>
		static void SetExp(int level, double exp, int coins, int acc)
		{
			var jo = new JsonData();
			// Total coins start equal to the balance, so SubCoin tests can check that spending
			// never lowers the total.
			jo["coinCount"] = coins; jo["coinCountTotal"] = coins;
			jo["diamondCount"] = 0; jo["diamondCountTotal"] = 0; jo["isDoubleCoin"] = false;
			jo["expOfLevel"] = exp; jo["expOfGrade"] = 0.0;
			jo["currentLevel"] = level; jo["currentGradeId"] = "G_01"; jo["expAccelerator"] = acc;
			DB.DBJsonStorage.SaveConfig(SavePath("pe"), jo);
			// Without ReLoad, DALPetExp would keep its cached values and ignore the file just
			// written.
			DALPetExp.ReLoad();
		}

		/// <summary>
		/// Types reload after items because DALItemType builds its item lists from DALPetItem's
		/// list, as the unknown-type test shows.
		/// </summary>
		static void ReLoadItems() { DALPetItem.ReLoad(); DALItemType.ReLoad(); }

		/// <summary>Runs SQL on the player's pet db with the values as parameters $0, $1...; returns the rows' first column.</summary>
		static List<string> PetSql(string sql, params string[] values)
		{
			// Pooling=False makes disposing the connection actually close the database file rather
			// than park the connection in a pool.
			using var conn = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + SavePath(ModelGlobalHelper.TALKING_PET_DB) + ";Pooling=False");
			conn.Open();
			using var cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			// Values are bound as $0, $1 parameters, never spliced into the SQL text.
			for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("$" + i, values[i]);
			using var r = cmd.ExecuteReader();
			var rows = new List<string>();
			while (r.Read()) rows.Add(r.GetString(0));
			return rows;
		}

		static List<string> OpensOf(string itemId) { return PetSql("select Opens from t_PetItem where ItemId=$0", itemId); }

		[Theory]
		[InlineData("pi")]
		[InlineData("pe")]
		[InlineData("ps")]
		public void SaveFileIsEncryptedAndReadBackAfterReLoad(string file)
		{
			// Each case gives read (the value as text), change (alters it through the DAL, which
			// writes the file) and reload (rereads the file).
			using var saves = new Saves();
			Func<string> read; Action change, reload;
			switch (file)
			{
				case "pi":
					read = DALPetInfo.GetPetName; reload = DALPetInfo.ReLoad;
					// The tick suffix makes the new name differ from the saved one.
					change = () => DALPetInfo.SetPetName("Mimi" + DateTime.Now.Ticks);
					break;
				case "pe":
					// Coin count and total are read together, so the value changes if either one
					// changes.
					read = () => DALPetExp.GetCoinCount() + "/" + DALPetExp.GetTotalCoin(); reload = DALPetExp.ReLoad;
					change = () => DALPetExp.AddCoin(3);
					break;
				default:
					read = () => DALPetStatus.GetStatusObj_Happy().GetValue().ToString(); reload = DALPetStatus.ReLoad;
					change = () =>
					{
						// Starting from the middle keeps the -13.5 effect clear of the 0 and 100
						// clamps, so the value really moves.
						DALPetStatus.GetStatusObj_Happy().DebugSetNormalizedValue(0.5f);
						DALPetStatus.UpdateStatusByEffectDict(new Dictionary<string, double> { { "S_happy", -13.5 } });
					};
					break;
			}
			// Reloading first makes v0 and the before bytes describe the same file state.
			reload();
			byte[] before = File.ReadAllBytes(SavePath(file));
			string v0 = read();
			change();
			string v1 = read();
			byte[] after = File.ReadAllBytes(SavePath(file));
			Assert.NotEqual(v0, v1);
			string text = Encoding.UTF8.GetString(after);
			Assert.False(text.StartsWith("{") || text.StartsWith("/*glt*/"));

			// Swapping the old and then the new bytes back in proves the file alone carries each
			// value through its encoding.
			File.WriteAllBytes(SavePath(file), before);
			reload();
			Assert.Equal(v0, read());
			File.WriteAllBytes(SavePath(file), after);
			reload();
			Assert.Equal(v1, read());
		}

		[Fact]
		public void ItemStateGoesToThePetDbAndComesBackAfterReLoad()
		{
			using var saves = new Saves();
			ReLoadItems();
			var apple = DALPetItem.GetObjById("F_apple");
			int bought = apple.GetBoughtCount();
			var wasActive = DALItemType.GetObjById("T_top").GetItemList().Find(i => i.IsActive());
			// Picks top_02 unless it is already worn, so Active() always changes which top is
			// worn.
			string topId = wasActive != null && wasActive.ItemId == "top_02" ? "top_03" : "top_02";

			// Two buys and one eat should leave bought + 1, which checks that both directions
			// reach the database.
			apple.Buy();
			apple.Buy();
			Assert.NotNull(apple.Eat());
			Assert.NotNull(DALPetItem.GetObjById(topId).Active());
			// Asserts after this reload check what was stored, not what was cached.
			ReLoadItems();
			try
			{
				Assert.Equal(bought + 1, DALPetItem.GetObjById("F_apple").GetBoughtCount());
				Assert.True(DALPetItem.GetObjById(topId).IsActive());
				// Activating one top must leave it the only active item of T_top.
				Assert.Equal(new[] { topId }, DALItemType.GetObjById("T_top").GetItemList().Where(i => i.IsActive()).Select(i => i.ItemId));
			}
			finally
			{
				// Eats the extra apple and puts the earlier top back, or takes the new one off if
				// none was worn before.
				DALPetItem.GetObjById("F_apple").Eat();
				if (wasActive != null) DALPetItem.GetObjById(wasActive.ItemId).Active();
				else DALPetItem.GetObjById(topId).UnActive();
			}
		}

		/// <summary>
		/// A t_PetItem row for F_banana that carries one of F_apple's Opens values must not count
		/// on reload. The test expects every F_banana row to be gone afterwards, which is why the
		/// finally block puts banana's original rows back.
		/// </summary>
		[Fact]
		public void PetItemRowCarryingAnotherItemsOpensIsDropped()
		{
			ReLoadItems();
			var apple = DALPetItem.GetObjById("F_apple");
			int banana = DALPetItem.GetObjById("F_banana").GetBoughtCount();
			List<string> bananaRows = OpensOf("F_banana");
			int buys = 0;
			// Buys until apple's count differs from banana's, so reading the planted row wrongly
			// would show in banana's count; for example, banana 2 and apple 1 stop after two buys,
			// at 3.
			do { apple.Buy(); buys++; } while (apple.GetBoughtCount() == banana);
			try
			{
				// Takes the last Opens row returned for apple.
				PetSql("insert into t_PetItem(ItemId,Opens) values($0,$1)", "F_banana", OpensOf("F_apple").Last());
				ReLoadItems();
				Assert.Equal(banana, DALPetItem.GetObjById("F_banana").GetBoughtCount());
				Assert.Empty(OpensOf("F_banana"));
			}
			finally
			{
				foreach (var opens in bananaRows)
					PetSql("insert into t_PetItem(ItemId,Opens) values($0,$1)", "F_banana", opens);
				for (int i = 0; i < buys; i++) DALPetItem.GetObjById("F_apple").Eat();
			}
		}

		[Fact]
		public void ExperienceIsAcceleratedAndLevelsCarryTheSurplus()
		{
			using var saves = new Saves();
			float f = DALPetInfo.DebugGameExpFactor;
			// Level 1, no experience, accelerator 50.
			SetExp(1, 0, 0, 50);
			// The asserts below expect 150 * f after both calls: the accelerator adds half again
			// to the 100, and the -5 changes nothing. Grade experience grows by the same amount.
			DALPetExp.AddEXP(100);
			DALPetExp.AddEXP(-5);
			Assert.Equal(150 * f, DALPetExp.GetEXPofLevel(), 3);
			Assert.Equal(150 * f, DALPetExp.GetEXPofGrade(), 3);

			// Levelling up to 2 returns that level's event and keeps the surplus, so level 1 costs
			// 100 experience.
			Assert.Equal("E_UpLevel:2", DALPetExp.UpLevel().EventStr);
			Assert.Equal(2, DALPetExp.GetCurrentLevel());
			Assert.Equal(150 * f - 100, DALPetExp.GetEXPofLevel(), 3);
			Assert.Null(DALPetExp.UpLevel());
			Assert.Equal(2, DALPetExp.GetCurrentLevel());

			// A saved level of 12 reads back as 7. At that level UpLevel returns null and the 1600
			// experience is kept unchanged.
			SetExp(12, 1600, 0, 0);
			Assert.Equal(7, DALPetExp.GetCurrentLevel());
			Assert.Null(DALPetExp.UpLevel());
			Assert.Equal(1600f, DALPetExp.GetEXPofLevel());
		}

		/// <summary>
		/// Rows: 21 from 20 takes nothing and leaves 20; 20 from 20 takes all and leaves 0; 0 takes
		/// 0. The total coin count never changes.
		/// </summary>
		[Theory]
		[InlineData(20, 21, 0, 20)]
		[InlineData(20, 20, 20, 0)]
		[InlineData(20, 0, 0, 20)]
		public void SubCoinRefusesMoreThanTheBalance(int coins, int take, int taken, int left)
		{
			using var saves = new Saves();
			SetExp(0, 0, coins, 0);
			Assert.Equal(taken, DALPetExp.SubCoin(take));
			Assert.Equal(left, DALPetExp.GetCoinCount());
			Assert.Equal(coins, DALPetExp.GetTotalCoin());
		}

		[Fact]
		public void AnUnreadableConfigPricesDoubleCoinsOutOfReach()
		{
			var db = ModelGlobalHelper.BaseDB;
			ModelGlobalHelper.BaseDB = new SqliteDatabase("missing.db", true);
			// With the base database pointed at a missing file, the price comes back as
			// int.MaxValue / 2. The finally block restores the database before the price of 50 is
			// checked.
			try { Assert.Equal(int.MaxValue / 2, MRCfg.DiamondsForDoubleCoin()); }
			finally { ModelGlobalHelper.BaseDB = db; }
			Assert.Equal(50, MRCfg.DiamondsForDoubleCoin());
		}

		[Fact]
		public void StatusClampsAndOnlyGainsGrantExperience()
		{
			using var saves = new Saves();
			SetExp(0, 0, 0, 0);
			float f = DALPetInfo.DebugGameExpFactor;
			var happy = DALPetStatus.GetStatusObj_Happy();
			// Normalised 0.95 is a value of 95, so adding 10 gains only 5 before the clamp at 100,
			// and a second add gains 0.
			happy.DebugSetNormalizedValue(0.95f);
			Assert.Equal(5f, happy.AddValue(10), 3);
			Assert.Equal(100f, happy.GetValue());
			Assert.Equal(0f, happy.AddValue(10));
			// Experience grows by the 5 actually gained, scaled by f.
			Assert.Equal(5 * f, DALPetExp.GetEXPofLevel(), 3);

			// Subtracting 150 from 100 removes only 100, reaches the alert value, and grants no
			// experience.
			Assert.Equal(-100f, happy.SubValue(150), 3);
			Assert.Equal(0f, happy.GetValue());
			Assert.True(happy.IsAlertValue());
			Assert.Equal(0f, happy.SubValue(1));
			Assert.Equal(5 * f, DALPetExp.GetEXPofLevel(), 3);

			var beauty = DALPetStatus.GetStatusObj_Beauty();
			beauty.DebugSetNormalizedValue(0.5f);
			// Beauty from 50 to 60 gains a full 10, bringing experience to 10 * f.
			beauty.AddValue(10);
			Assert.Equal(10 * f, DALPetExp.GetEXPofLevel(), 3);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void MinutesDecayTheNeedsAndSleepRisesWhileAsleep(bool asleep)
		{
			using var saves = new Saves();
			// Per-minute decay rates expected for each status; every status starts at 50.
			var decay = new Dictionary<string, float> { { "S_sleep", 0.5f }, { "S_hunger", 0.4f }, { "S_happy", 0.3f }, { "S_clean", 0.2f }, { "S_beauty", 0.1f } };
			foreach (var s in DALPetStatus.AllList()) s.DebugSetNormalizedValue(0.5f);
			DALPetStatus.UpdateStatusByMinutes(10, asleep);
			// Reloading checks that the decayed values were saved, not just held in memory.
			DALPetStatus.ReLoad();
			float t = DALPetInfo.DebugGameTimeFactor;
			foreach (var kv in decay)
			{
				// Worked example for t = 1: hunger becomes 50 - 0.4 * 10 = 46. While asleep, sleep
				// instead rises 5 per minute, to 100.
				float expected = asleep && kv.Key == "S_sleep" ? 50 + 5 * 10 * t : 50 - kv.Value * 10 * t;
				Assert.Equal(expected, DALPetStatus.GetObjById(kv.Key).GetValue(), 3);
			}
		}

		[Fact]
		public void ItemTypesFormATreeAndBoughtItemsAreGatheredByDepth()
		{
			var food = DALItemType.GetObjById("T_food");
			var fruit = DALItemType.GetObjById("T_food_fruit");
			Assert.False(food.HasParent());
			Assert.Contains(food, DALItemType.RootList());
			Assert.Contains(DALItemType.GetObjById("T_top"), DALItemType.RootList());
			Assert.DoesNotContain(fruit, DALItemType.RootList());
			Assert.Same(food, fruit.GetParent());
			Assert.Equal(new[] { "T_food_fruit", "T_food_meal", "T_food_dessert" }, food.GetChildrenList().Select(t => t.ItemTypeId));
			Assert.Equal(new[] { "F_apple", "F_banana" }, fruit.GetItemList().Select(i => i.ItemId));

			var water = food.GetItemList().Single(i => i.ItemId == "F_water");
			var apple = fruit.GetItemList()[0];
			water.Buy();
			apple.Buy();
			try
			{
				var own = new List<DALPetItem>();
				// Depth 0 gathers only food's own bought items, so the result is water alone and
				// its bought count.
				Assert.Equal(water.GetBoughtCount(), food.FillBoughtItemList(own, 0));
				Assert.Equal(new[] { water }, own);
				var all = new List<DALPetItem>();
				// Depth 1 adds the child types' items. The returned count sums bought counts,
				// while the list holds one entry per bought item.
				int count = food.FillBoughtItemList(all, 1);
				Assert.Contains(apple, all);
				Assert.Equal(all.Sum(i => i.GetBoughtCount()), count);
				Assert.Equal(food.GetChildrenList().SelectMany(t => t.GetItemList()).Concat(food.GetItemList()).Count(i => i.IsBought()), all.Count);
			}
			finally
			{
				water.Eat();
				apple.Eat();
			}
		}

		[Fact]
		public void AnItemOfAnUnknownTypeIsLeftOutAndTheOthersFindTheirCategories()
		{
			// An item whose type does not exist is put first in the item list; type reloading must
			// skip it and still build the fruit list.
			var stray = new DALPetItem { ItemId = "stray", ItemTypeId = "T_none" };
			DALPetItem.AllList().Insert(0, stray);
			try
			{
				DALItemType.ReLoad();
				Assert.Equal(new[] { "F_apple", "F_banana" }, DALItemType.GetObjById("T_food_fruit").GetItemList().Select(i => i.ItemId));
			}
			finally
			{
				DALPetItem.AllList().Remove(stray);
				DALItemType.ReLoad();
			}
		}

		[Fact]
		public void CachedPrefabsAreFreedOneByOneAndAllAtOnce()
		{
			Assert.NotNull(ResourceMgr.GetResourceById("pet/girl_01"));
			int cached = ResourceMgr.LoadedResourcesCount();
			// Freeing one prefab drops the cache count by exactly one; FreeAllResources then
			// empties it.
			ResourceMgr.FreeResourceById("pet/girl_01");
			Assert.Equal(cached - 1, ResourceMgr.LoadedResourcesCount());
			ResourceMgr.GetResourceById("pet/girl_01");
			ResourceMgr.FreeAllResources();
			Assert.Equal(0, ResourceMgr.LoadedResourcesCount());
		}

		/// <summary>
		/// top_04 is hidden. From top_03, +1 skips it to reach top_05 unless hidden items are
		/// shown. From top_05, +2 wraps past the end to top_02.
		/// </summary>
		[Theory]
		[InlineData("top_03", 1, false, "top_05")]
		[InlineData("top_05", -1, false, "top_03")]
		[InlineData("top_03", 1, true, "top_04")]
		[InlineData("top_05", 2, false, "top_02")]
		public void FindNextIndexSkipsHiddenItems(string from, int offset, bool showHidden, string expected)
		{
			var tops = DALItemType.GetObjById("T_top").GetItemList();
			int index = DALPetItem.FindNextIndex(tops, tops.FindIndex(i => i.ItemId == from), offset, showHidden);
			Assert.Equal(expected, tops[index].ItemId);
		}

		[Fact]
		public void FindNextIndexKeepsTheIndexWhenEveryItemIsHidden()
		{
			var hidden = DALPetItem.GetObjById("top_04");
			Assert.True(hidden.IsHiddenItem());
			// When every item is hidden, the start index 1 comes back unchanged.
			Assert.Equal(1, DALPetItem.FindNextIndex(new List<DALPetItem> { hidden, hidden }, 1));
		}

		[Fact]
		public void EventsAreFoundByTypedKeysAndTestDataChecksTheirIds()
		{
			using var saves = new Saves();
			// Event lookups by typed key: level 3 gives 40 coins, and a level with no event gives
			// null.
			Assert.Equal("E_UpLevel:3", DALEvent.E_UpLevel(3).EventStr);
			Assert.Equal(40, DALEvent.E_UpLevel(3).GiveCoins);
			Assert.Null(DALEvent.E_UpLevel(99));
			Assert.Equal(200, DALEvent.E_UpGrade("G_02").GiveCoins);
			Assert.Equal("E_Touch:t_head", DALEvent.E_Touch("t_head").EventStr);

			var hunger = DALPetStatus.GetStatusObj_Hunger();
			hunger.DebugSetNormalizedValue(0.5f);
			// E_EatItem only reports the effect of 10; hunger stays at 50.
			Assert.Equal(10.0, DALEvent.E_EatItem("F_apple").StatusEffectDict["S_hunger"]);
			Assert.Equal(50f, hunger.GetValue());
			var beauty = DALPetStatus.GetStatusObj_Beauty();
			beauty.DebugSetNormalizedValue(0.5f);
			// E_BuyItem for top_02 applies its effect, moving beauty from 50 to 60.
			Assert.NotNull(DALEvent.E_BuyItem("top_02"));
			Assert.Equal(60f, beauty.GetValue(), 3);

			// TestData fails once an event opens an item id that does not exist; the bad event is
			// removed in finally.
			Assert.True(DALEvent.TestData());
			var bad = new DALEvent { EventStr = "E_Touch:bad" };
			bad.OpenItem.Add("no_item");
			DALEvent.AllList().Add(bad);
			try { Assert.False(DALEvent.TestData()); }
			finally { DALEvent.AllList().Remove(bad); }
		}
	}
}
