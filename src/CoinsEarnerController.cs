/*
 * Pays coins for increases in pet status values, checking at most once per second. Each status
 * index keeps a baseline value, and rules loaded once from the json/coinsEarner resource, one
 * array per status, grant coins when the rise from that baseline reaches their threshold. The
 * static accessors reach the single instance lazily through the singleton getter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using DB;
using DAL;

public class CoinsEarnerController : MonoBehaviour {
	
	private static CoinsEarnerController s_m_singleton;
	private static CoinsEarnerController singleton {
		get {
			if (s_m_singleton == null) {
				// Runs Init on the found instance; Init reads singleton again, which now returns
				// the cached instance, so the lookup does not repeat.
				s_m_singleton = (CoinsEarnerController)FindObjectOfType<CoinsEarnerController>();
				s_m_singleton.Init();
			}
			return s_m_singleton;
		}
	}
	public float NextRefreshTime = 0;
	public float[] LastStatusValues;
	public int CoinsEarned = 0;

	private void Init() {
		if (singleton != this) {
			// 重复的单件，去掉自己
			Destroy(this);
			return;
		}
		LoadRules();
		List<DALPetStatus> states = DALPetStatus.AllList ();
		// Baselines are rebuilt only when missing or when the status count has changed, so values
		// kept on the component survive otherwise.
		if (LastStatusValues == null || LastStatusValues.Length != states.Count) {
			LastStatusValues = new float[states.Count];
			for(int i=0; i<states.Count; i++) {
				LastStatusValues[i] = states[i].GetValue();
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time < NextRefreshTime) {
			return;
		}
		// Throttles refreshes to one per second of game time.
		NextRefreshTime = Time.time + 1f;
		
		RefreshCoins ();
	}

	private void RefreshCoins()
	{
		List<DALPetStatus> states = DALPetStatus.AllList ();
		for(int i=0; i<states.Count; i++) {
			float value = states[i].GetValue();
			float delta = value - LastStatusValues[i];

			// 在这一段上一直有增加则拿金币，增加够了结束
			bool lastLen = false; // 这一段是否连续有增加超过段1j/s
			if(delta > 0) {
				// Rules are walked in order and stop at the first unmet threshold, so they must be
				// sorted ascending. Each met rule adds its coins: with rules {1:2, 3:5}, a delta
				// of 3.5 earns 7 coins.
				foreach(Rule rule in s_rules[i]) {
					if(rule.ValueIncreased <= delta) {
						this.CoinsEarned += rule.GivenCoins;
						lastLen = true;
					} else {
						break;
					}
				}
			} else {
				// A drop or no change also resets the baseline, so later gains are measured from
				// the lower value.
				lastLen = true;
			}
			// If even the first rule is unmet, the baseline is kept, so small rises add up until
			// they reach a threshold.
			if(lastLen) {
				LastStatusValues[i] = states[i].GetValue();
			}
		}
	}

	[Serializable]
	public class Rule {
		public int ValueIncreased;
		public int GivenCoins;
	}

	private static Rule[][] s_rules;
	private static bool s_m_isloaded = false;

	private static void LoadRules() {
		if (s_m_isloaded) {
			return;
		}
		s_m_isloaded = true;
		
		TextAsset data = Resources.Load("json/coinsEarner") as TextAsset;
		s_rules = JsonMapper.ToObject<Rule[][]>(data.text);
	}
	
	/// <summary>
	/// 提取额外赚到的金币数量
	/// </summary>
	/// <returns>赚到的金币数量</returns>
	public static int ExtractCoins() {
		// Reads the earned count and resets it to zero, so each coin is handed out once.
		int count = singleton.CoinsEarned;
		singleton.CoinsEarned = 0;
		return count;
	}

	/// <summary>
	/// 检查有没有赚到金币
	/// </summary>
	/// <returns><c>true</c>赚到了, sounds great; <c>false</c> otherwise, 木有.</returns>
	public static bool IsEarned() {
		return singleton.CoinsEarned > 0;
	}

	/// <summary>
	/// 添加金币
	/// </summary>
	/// <param name="coinsCount">Coins count.</param>
	public static void AddCoins(int coinsCount) {
		singleton.CoinsEarned += coinsCount;
	}

	/// <summary>
	/// 检查金币数量
	/// </summary>
	/// <returns>The coins.</returns>
	/// <param name="coinsCount">Coins count.</param>
	public static int CheckCoins(int coinsCount) {
		// Returns the pending count without resetting it.
		return singleton.CoinsEarned;
	}
}
