using System;
using System.Collections.Generic;
using LitJson;

namespace Model
{
	/// <summary>
	/// A status definition read from b_Status in BaseDB: its value range, alert threshold, ratios,
	/// starting value and the status ids it affects. The field initializers apply only to instances
	/// that GetList does not fill.
	/// </summary>
	public class MRStatus
	{
			public string StatusID = "s_";
			public string StatusNameSID;
			public string StatusAboutSID;
			public float MinValue = 0;
			public float MaxValue = 100;
			public float AlertValue = 20;
			public float ExpEffectRatio = 1;
			public float DecreaseRatio = 1;
			public float IncreaseRatio = 1;
			public List<string> StatusIDEffectList = new List<string>();
			public float DefaultValue = 50;
		
		
			/// <summary>
			/// Rows are read in Orderby order. Each numeric column is unboxed as double and then
			/// narrowed to float, so a cell stored as any other type throws. One such cell, or bad
			/// JSON in StatusIDEffectList, logs the error and returns an empty list.
			/// </summary>
			static public List<MRStatus> GetList()
			{
				try
				{
					string sql = string.Format("select * from b_Status order by Orderby");

					System.Data.DataTable dt
					= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

					List<MRStatus> pList = new List<MRStatus>(dt.Rows.Count);
					foreach (System.Data.DataRow dr in dt.Rows)
					{
						MRStatus m = new MRStatus();
						m.StatusID = (string)dr["StatusID"];
						m.StatusNameSID = (string)dr["StatusNameSID"];
						m.StatusAboutSID = (string)dr["StatusAboutSID"];
						m.MinValue = (float)(double)dr["MinValue"];
						m.MaxValue = (float)(double)dr["MaxValue"];
						m.AlertValue = (float)(double)dr["AlertValue"];
						m.ExpEffectRatio = (float)(double)dr["ExpEffectRatio"];
						m.DecreaseRatio = (float)(double)dr["DecreaseRatio"];
						m.IncreaseRatio = (float)(double)dr["IncreaseRatio"];
						m.DefaultValue = (float)(double)dr["DefaultValue"];
						string strStatusIDEffectList = (string)dr["StatusIDEffectList"];
						// StatusIDEffectList is stored as a JSON array of status id strings.
						m.StatusIDEffectList = JsonMapper.ToObject<List<string>>(strStatusIDEffectList);

						pList.Add(m);
					}

					return pList;

				}
				catch (Exception ex)
				{
					GLConsole.Log(ex);
					return new List<MRStatus>();
				}
			}
	}
}
