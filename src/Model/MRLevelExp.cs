/*
 * Reads b_LevelExp from BaseDB ordered by the Level column itself, not by Orderby, as Level and
 * Exp pairs. Any failure is logged and an empty list is returned.
 */
using System;
using System.Collections.Generic;

namespace Model
{
	public class MRLevelExp
	{
		public int Level;
		public int Exp;

		static public List<MRLevelExp> GetList()
		{
			try
			{
				string sql = string.Format("select * from b_LevelExp order by Level");

				System.Data.DataTable dt
				= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

				List<MRLevelExp> pList = new List<MRLevelExp>(dt.Rows.Count);
				foreach (System.Data.DataRow dr in dt.Rows)
				{
					MRLevelExp m = new MRLevelExp();
					m.Level = (int)dr["Level"];
					m.Exp = (int)dr["Exp"];

					pList.Add(m);
				}

				return pList;

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
				return new List<MRLevelExp>();
			}
		}
	}
}
