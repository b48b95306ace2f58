/*
 * Reads every b_Grade row from BaseDB in Orderby order into grade records with ids, localization
 * string ids, a resource id and an Exp threshold. If any cell does not convert, the error is
 * logged and an empty list is returned.
 */
using System;
using System.Collections.Generic;

namespace Model
{
	public class MRGrade
	{
		public string GradeId;
		public string GradeNameSID;
		public string GradeAboutSID;
		public string ResourceId;
		public int Exp;

		static public List<MRGrade> GetList()
		{
			try
			{
				string sql = string.Format("select * from b_Grade order by Orderby");

				System.Data.DataTable dt
				= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

				List<MRGrade> pList = new List<MRGrade>(dt.Rows.Count);
				foreach (System.Data.DataRow dr in dt.Rows)
				{
					MRGrade m = new MRGrade();
					m.GradeId = (string)dr["GradeId"];
					m.GradeNameSID = (string)dr["GradeNameSID"];
					m.GradeAboutSID = (string)dr["GradeAboutSID"];
					m.ResourceId = (string)dr["ResourceId"];
					m.Exp = (int)dr["Exp"];

					pList.Add(m);
				}

				return pList;

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
				return new List<MRGrade>();
			}
		}
	}
}
