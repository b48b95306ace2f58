using System;
using System.Collections.Generic;
using LitJson;

namespace Model
{
	/// <summary>
	/// A row of b_Event read from BaseDB: the rewards an event grants, the items and item types it
	/// opens, and per-status changes.
	/// </summary>
	public class MREvent
	{
		
			public string EventStr = string.Empty;
			public int AddExpAccelorator;
			public int GiveCoins;
			public int GiveDiamonds;
			public List<string> OpenItem = new List<string>();
			public List<string> OpenItemType = new List<string>();
			public Dictionary<string, double> StatusEffectDict = new
                                  Dictionary<string, double>();

		
		
			/// <summary>
			/// Rows are read in Orderby order. One bad row, such as a column that is not the
			/// expected type or invalid JSON, drops the whole result to an empty list.
			/// </summary>
			static public List<MREvent> GetList()
			{
				try
				{
					string sql = string.Format("select * from b_Event order by Orderby");

					System.Data.DataTable dt
					= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

					List<MREvent> pList = new List<MREvent>(dt.Rows.Count);
					foreach (System.Data.DataRow dr in dt.Rows)
					{
						MREvent m = new MREvent();
						m.EventStr = (string)dr["EventStr"];
						m.GiveCoins = (int)dr["GiveCoins"];
						m.GiveDiamonds = (int)dr["GiveDiamonds"];
						m.AddExpAccelorator = (int)dr["AddExpAccelorator"];

						string strOpenItem = (string)dr["OpenItem"];
						// OpenItem and OpenItemType are stored as JSON string arrays, such as
						// ["a","b"].
						m.OpenItem = JsonMapper.ToObject<List<string>>(strOpenItem);

						string strOpenItemType = (string)dr["OpenItemType"];
						m.OpenItemType = JsonMapper.ToObject<List<string>>(strOpenItemType);

						string strStatusEffectDict = (string)dr["StatusEffectDict"];
						// Stored as a JSON object that maps a status key to a number, such as
						// {"x":1.5}.
						m.StatusEffectDict = JsonMapper.ToObject
                                                <Dictionary<string, double>>(strStatusEffectDict);

						pList.Add(m);
					}

					return pList;

				}
				catch (Exception ex)
				{
					GLConsole.Log(ex);
					return new List<MREvent>();
				}
			}
	}
}
