using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DB;
using DAL;

/// <summary>
/// Counts down item upgrade times in seconds and saves them so time passes while the game is
/// closed.
/// </summary>
public class ItemUpgradeController : MonoBehaviour {
	
	[Serializable]
	public class KV {
		public string itemId;
		public int seconds;
		
		public KV(string id, int sec) {
			this.itemId = id;
			this.seconds = sec;
		}
		
		public override string ToString ()
		{
			return this.itemId+"\t:"+this.seconds;
		}
	}
	
	private static ItemUpgradeController s_m_singleton;
	
	private static bool s_m_inited = false;
	
	/// <summary>
	/// Only one item can upgrade at a time; AddUpgradingItem refuses more.
	/// </summary>
	private const int MAX_CONCURRENT_UPGRADING_COUNT = 1;
	
	private Dictionary<string, KV> m_dict_upgradeTime = new Dictionary<string, KV>();
	
	public List<string> _upgradedItemList = new List<string>();
	
	public DateTime _lastTime;
	
	private static ItemUpgradeController singleton {
		get {
			if (s_m_singleton == null) {
				s_m_singleton = (ItemUpgradeController)FindObjectOfType<ItemUpgradeController>();
				s_m_singleton.Init();
			}
			return s_m_singleton;
		}
	}

	private void Init() {
		if (singleton != this) {
			// 重复的单件，去掉自己
			Destroy(this);
			return;
		}
		if (s_m_inited) {
			return;
		}
		s_m_inited = true;
		
		DontDestroyOnLoad (this.gameObject);
		
		this._lastTime = System.DateTime.Now;
		
		this.LoadData ();
	}

	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		// Checks every 15 frames; each elapsed full second is taken off every upgrading item.
		if (Time.frameCount % 15 != 0) {
			return;
		}

		DateTime now = System.DateTime.Now;
		int seconds = (int) (now - this._lastTime).TotalSeconds;
		// A clock set back resets the reference time so no negative time is taken off.
		if (seconds < 0) {
			this._lastTime = now;
		}
		if (seconds >= 1) {
			// The reference time moves on by the whole seconds taken off, so the fraction is kept.
			this._lastTime = this._lastTime.AddSeconds (seconds);
			
			bool isChange = false;
			foreach(string itemId in this.m_dict_upgradeTime.Keys) {
				isChange = true;
				int leftTime = this.m_dict_upgradeTime[itemId].seconds - seconds;
				if(leftTime <= 0) {
					// Finished ids are collected here and removed after the loop, since the
					// dictionary cannot change while it is being walked.
					this._upgradedItemList.Add(itemId);
				} else {
					// 更新剩余升级时间
					this.m_dict_upgradeTime[itemId].seconds = leftTime;
				}
			}

			// Ids already extracted are gone from this list, so removing the whole list never
			// removes a different item.
			foreach(string itemId in this._upgradedItemList) {
				this.m_dict_upgradeTime.Remove(itemId);
			}
			
			if(isChange) {
				this.SaveData();
			}
		}
	}
	
	private string FILE_PATH {
		get {
			return PlatformHelper.PersistenceDataPath () + "/iuc";
		}
	}
	
	private void LoadData() {
		JsonData data = DBJsonStorage.LoadConfig (FILE_PATH);
		this.m_dict_upgradeTime.Clear ();
		try {
			// Bad or missing save data falls to the catch, which writes an empty save over it.
			this._lastTime = System.DateTime.Parse((string)data ["lastTime"]);
			JsonData upgradeTime = data ["upgradeTime"];
			foreach(string itemId in upgradeTime.Keys) {
				// Saved items go back through AddUpgradingItem, so the one slot limit also applies
				// when loading.
				AddUpgradingItem(itemId, (int)upgradeTime[itemId]);
			}
		} catch {
			this.SaveData();
		}
	}
	
	private void SaveData() {
		JsonData utd = new JsonData();
		utd.SetJsonType(JsonType.Object);
		foreach(string itemid in this.m_dict_upgradeTime.Keys) {
			utd[itemid] = this.m_dict_upgradeTime[itemid].seconds;
		}
		JsonData rd = new JsonData();
		// Seconds precision is enough, since whole seconds are what gets counted.
		rd ["lastTime"] = this._lastTime.ToString("yyyy-MM-dd HH:mm:ss");
		rd ["upgradeTime"] = utd;
		DBJsonStorage.SaveConfig(this.FILE_PATH, rd);
	}
	
	/// <summary>
	/// 正在升级的物品
	/// </summary>
	/// <value>The count.</value>
	public static int UpgradingCount {
		get {
			return singleton.m_dict_upgradeTime.Count;
		}
	}
	
	/// <summary>
	/// 已升级的数量
	/// </summary>
	/// <value>The count.</value>
	public static int UpgradedCount {
		get {
			return singleton._upgradedItemList.Count;
		}
	}
	
	/// <summary>
	/// 检查有没有物品已升级
	/// </summary>
	/// <returns><c>true</c>, 有一个或多个物品已升级, <c>false</c> otherwise, 还不够数.</returns>
	public static bool IsAnyItemUpgradeComplete() {
		return singleton._upgradedItemList.Count > 0;
	}
	
	/// <summary>
	/// 提取已升级的物品id列表， 如果当前正在升级的列表中有物品正好可以完成， 这个函数会把该物品从正在升级的列表移到这个已升级列表里
	/// </summary>
	/// <returns>The extract upgraded item identifier list.</returns>
	public static List<string> ExtractUpgradedItemIdList() {
		List<string> list = singleton._upgradedItemList;
		singleton._upgradedItemList = new List<string> ();
		return list;
	}
	
	/// <summary>
	/// 检查是否正在升级
	/// </summary>
	/// <returns><c>true</c>正在升级包含指定物品, sounds great; <c>false</c> 物品没有在升级列表里.</returns>
	/// <param name="itemid">物品的Id.</param>
	public static bool IsUpgrading(string itemid) {
		return singleton.m_dict_upgradeTime.ContainsKey (itemid);
	}
	
	/// <summary>
	/// 获取正在升级物品的剩余时间字典Key是物品Id， Value是剩余时间（秒）
	/// </summary>
	/// <returns>The al lupdate ingreset time seconds dictionary</returns>
	public static ICollection<ItemUpgradeController.KV> CalALlUpdateingData() {
		return singleton.m_dict_upgradeTime.Values;
	}
	
	/// <summary>
	/// 获取完成需要的时间
	/// </summary>
	/// <returns>The seconds to compelete.</returns>
	/// <param name="itemid">Itemid.</param>
	public static int GetSecondsToCompelete(string itemid) {
		// Returns 0 for an item that is not upgrading.
		try {
			return singleton.m_dict_upgradeTime [itemid].seconds;
		} catch {
		}
		return 0;
	}
	
	/// <summary>
	/// 开始升级一个物品
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	/// <param name="seconds">Seconds.</param>
	public static bool AddUpgradingItem(string itemid, int seconds) {
		if (UpgradingSoltIsFull ()) {
			return false;
		}
		// An id already upgrading gets its time replaced, but only when a slot is free.
		singleton.m_dict_upgradeTime [itemid] = new KV (itemid, seconds);
		return true;
	}
	
	/// <summary>
	/// 升级栏位满了吗
	/// </summary>
	/// <returns><c>true</c>, yes, <c>false</c> otherwise.</returns>
	public static bool UpgradingSoltIsFull() {
		return MAX_CONCURRENT_UPGRADING_COUNT <= singleton.m_dict_upgradeTime.Count;
	}
}
