using System;
using System.Collections.Generic;
using LitJson;

namespace Model
{
	/// <summary>
	/// A row of b_Item from BaseDB: type, unlock costs and level, upgrade time, a flag and the ids
	/// listed in LowItemIdList.
	/// </summary>
	public class MRItem
	{
		
			public string ItemId;
			public string ItemTypeId;
			public int ExpAcceloratorPoint;
			public string ItemNameSID;
			public string ItemAboutSID;
			public string ResourceId;
			public int UnlockLevel;
			public int UnlockCoins;
			public int UnlockDiamonds;
			public int UpgradeSeconds;
			public int      Flag;
			public List<string> LowItemIdList = new List<string>();
		
		
			/// <summary>
			/// Rows are read in Orderby order. The int casts need integer columns and the string
			/// casts need text columns. Any mismatch, or bad JSON in LowItemIdList, is logged and
			/// an empty list is returned instead of a partial one.
			/// </summary>
			static public List<MRItem> GetList()
			{
				try
				{
					string sql = string.Format("select * from b_Item order by Orderby");

					System.Data.DataTable dt
					= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

					List<MRItem> pList = new List<MRItem>(dt.Rows.Count);
					foreach (System.Data.DataRow dr in dt.Rows)
					{
						MRItem m = new MRItem();
						m.ItemId = (string)dr["ItemId"];
						m.ItemTypeId = (string)dr["ItemTypeId"];
						m.ExpAcceloratorPoint = (int)dr["ExpAcceloratorPoint"];
						m.ItemNameSID = (string)dr["ItemNameSID"];
						m.ItemAboutSID = (string)dr["ItemAboutSID"];
						m.ResourceId = (string)dr["ResourceId"];
						m.UnlockLevel = (int)dr["UnlockLevel"];
						m.UnlockCoins = (int)dr["UnlockCoins"];
						m.UnlockDiamonds = (int)dr["UnlockDiamonds"];
						m.UpgradeSeconds = (int)dr["UpgradeSeconds"];
						m.Flag = (int)dr["Flag"];
						string strLowItemIdList = (string)dr["LowItemIdList"];
						// LowItemIdList is stored as a JSON array of item id strings.
						m.LowItemIdList = JsonMapper.ToObject<List<string>>(strLowItemIdList);

						pList.Add(m);
					}

					return pList;

				}
				catch (Exception ex)
				{
					GLConsole.Log(ex);
					return new List<MRItem>();
				}
			}
	}
}
