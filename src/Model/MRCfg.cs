/*
 * Reads the key/value rows of b_Cfg from BaseDB on first use and caches the value for the
 * DiamondsForDoubleCoin key. Other keys are ignored.
 */
using System;
using LitJson;

namespace Model
{
	public class MRCfg
	{
		const string kDiamonds = "key_DiamondsForDoubleCoin";

		/// <summary>
		/// Set only after a full read, so a read that throws is tried again on the next call.
		/// </summary>
		static bool isRead = false;

		static int vDiamonds = 0;

		static public int DiamondsForDoubleCoin()
		{
			try
			{
				init();
				return vDiamonds;
			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
				// On any failure this returns 1073741823, which is int.MaxValue / 2.
				return int.MaxValue / 2;
			}
		}

		static void init()
		{
			try
			{
				if (isRead == true) return;

				string sql = string.Format("select * from b_Cfg order by Orderby");
				GLConsole.Log(sql);

				System.Data.DataTable dt
				= ModelGlobalHelper.BaseDB.ExecuteQuery(sql);

				foreach (System.Data.DataRow dr in dt.Rows)
				{
					switch ((string)(dr["Keys"]))
					{
						case kDiamonds:
							vDiamonds = int.Parse((string)dr["Values"]);
							break;
						default:
							break;
					}
				}

				isRead = true;

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
				throw;
			}
		}
	}
}
