using System;
using System.Collections.Generic;

namespace Model
{
	/// <summary>
	/// A row of b_ItemType from BaseDB. ParentItemTypeId links a type to another type in the same
	/// table.
	/// </summary>
	public class MRItemType
	{
		public string ItemTypeId;
		public string ItemTypeNameSID;
		public string ItemTypeAboutSID;
		public string ParentItemTypeId;
		public int UnlockLevel;
		public int UnlockCoins;
		public int UnlockDiamonds;

		/// <summary>
		/// Reads the rows in Orderby order. Any cast failure is logged and yields an empty list, so
		/// callers cannot tell a failed read from an empty table.
		/// </summary>
		static public List<MRItemType> GetList()
		{
			try
			{
				string sql = string.Format("select * from b_ItemType order by Orderby");

				System.Data.DataTable dt
				= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

				List<MRItemType> pList = new List<MRItemType>(dt.Rows.Count);
				foreach (System.Data.DataRow dr in dt.Rows)
				{
					MRItemType m = new MRItemType();
					m.ItemTypeId = (string)dr["ItemTypeId"];
					m.ItemTypeNameSID = (string)dr["ItemTypeNameSID"];
					m.ItemTypeAboutSID = (string)dr["ItemTypeAboutSID"];
					m.ParentItemTypeId = (string)dr["ParentItemTypeId"];
					m.UnlockLevel = (int)dr["UnlockLevel"];
					m.UnlockCoins = (int)dr["UnlockCoins"];
					m.UnlockDiamonds = (int)dr["UnlockDiamonds"];

					pList.Add(m);
				}

				return pList;

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
				return new List<MRItemType>();
			}
		}
	}
}
