/*
 * Keeps each pet item's state in t_PetItem in PetDB. The Opens column holds JSON with keys ul,
 * nul, a, bc and id, passed through GlobalDataHelper's string routines. GetList decodes each row
 * and checks that the id inside matches the ItemId column. It deletes rows that fail, logs how
 * many failed, and still returns the rows that passed. Save writes a new row, Delete removes rows
 * by ItemId, and both quote values through EscapeSql.
 */
using System;
using System.Collections.Generic;
using LitJson;
using DB;

namespace Model
{
	public class MWPetItem
	{
			public string ItemId;
			public bool IsUnlocked;
			public bool IsNewUnlocked;
			public bool IsActive;
			public int BoughtCount;

		/// <summary>
		/// Produces the type name and all five fields separated by spaces, for logging.
		/// </summary>
		public override string ToString()
		{
			string s = this.GetType().Name + ":"
				+ this.ItemId + " " + this.IsUnlocked + " " + this.IsNewUnlocked + " " + this.IsActive + " " + this.BoughtCount;
			return s;
		}
		
		
		static public List<MWPetItem> GetList()
		{
			List<MWPetItem> ml = null;
			try
			{
				int iDecodeErrorCount = 0;
				string sql = string.Format("select * from t_PetItem");

				System.Data.DataTable dt
				= ModelGlobalHelper.PetDB.ExecuteQuery(sql);

				ml = new List<MWPetItem>(dt.Rows.Count);
				foreach (System.Data.DataRow dr in dt.Rows)
				{
					MWPetItem m = new MWPetItem();
					m.ItemId = (string)dr["ItemId"];

					try
					{
						string Opens = (string)dr["Opens"];
						Opens = GlobalDataHelper.DecyptString(Opens);

						JsonData jd = JsonMapper.ToObject(Opens);
						m.IsUnlocked = (bool)jd["ul"];
						m.IsNewUnlocked = (bool)jd["nul"];
						m.IsActive = (bool)jd["a"];
						m.BoughtCount = (int)jd["bc"];
						string jid = (string)jd["id"];
						// The id inside the JSON must match the ItemId column. A mismatch is
						// treated like a decode failure, and the row is deleted.
						if (m.ItemId == jid)
						{
							ml.Add(m);
						}
						else
						{
							throw new Exception();
						}
					}
					catch
					{
						iDecodeErrorCount++;
						// If Delete throws here, the exception leaves the loop, and the outer
						// catch returns only the rows decoded so far.
						Delete(m.ItemId);
					}
				}

				if (iDecodeErrorCount > 0)
				{
					// Thrown after the loop, so the outer catch logs the failure count and still
					// returns the rows that decoded.
					throw new Exception("MWPetItem:GetList:读取数据时发生错误数：" + iDecodeErrorCount);
				}

				return ml;

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);

				if (ml != null)
				{
					return ml;
				}
				else
				{
					return new List<MWPetItem>();
				}
			}
		}

		static public void Save(string ItemId,
			bool IsUnlocked, bool IsNewUnlocked, bool IsActive, int BoughtCount)
		{
			try
			{
				JsonData jd = new JsonData();
				jd["ul"] = IsUnlocked;
				jd["nul"] = IsNewUnlocked;
				jd["a"] = IsActive;
				jd["bc"] = BoughtCount;
				jd["id"] = ItemId;

				string sOpens = LitJson.JsonMapper.ToJson(jd);
				sOpens = GlobalDataHelper.EncyptString(sOpens);
				// Always an insert. Whether an existing row with the same ItemId is replaced or
				// added to depends on the table's schema.
				string sql = string.Format("insert into t_PetItem(itemId,Opens) values('{0}','{1}')",
											EscapeSql(ItemId), EscapeSql(sOpens));
				ModelGlobalHelper.PetDB.ExecuteNonQuery(sql);

			}
			catch (Exception ex)
			{
				GLConsole.Log(ex);
			}
		}

		static public void Delete(string ItemId)
		{
			string sql = string.Format("delete from t_PetItem where ItemId='{0}'", EscapeSql(ItemId));
			ModelGlobalHelper.PetDB.ExecuteNonQuery(sql);
		}

		static string EscapeSql(string value)
		{
			// Doubles single quotes, so a'b becomes a''b. A null value is passed through and
			// formats as an empty string.
			return value == null ? value : value.Replace("'", "''");
		}
	}
}
