/*
 * Reads every b_Coin row from BaseDB in Orderby order as a Coin and Diamond pair. If any row fails
 * to convert, the error is logged and an empty list is returned.
 */
using System;
using System.Collections.Generic;

namespace Model
{
	public class MRCoin
	{
		public int Coin;
		public int Diamond;

		static public List<MRCoin> GetList()
		{
			try
			{
				string sql = string.Format("select * from b_Coin order by Orderby");

				System.Data.DataTable dt
				= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

				List<MRCoin> pList = new List<MRCoin>(dt.Rows.Count);
				foreach (System.Data.DataRow dr in dt.Rows)
				{
					MRCoin m = new MRCoin();
					m.Coin = (int)dr["Coin"];
					m.Diamond = (int)dr["Diamond"];

					pList.Add(m);
				}

				return pList;

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
				return new List<MRCoin>();
			}
        }
	}
}
