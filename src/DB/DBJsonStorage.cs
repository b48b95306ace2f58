/*
 * Writes and reads JsonData files. On save, the JSON text gets a fixed prefix, is encoded as UTF-8
 * and passed through GlobalDataHelper.Encypt; on load, GlobalDataHelper.Decypt runs before
 * parsing. Failures are logged to GLConsole instead of thrown: SaveConfig returns false and
 * LoadConfig returns null, including when the file does not exist.
 */
using UnityEngine;
using LitJson;
using System;

namespace DB
{
	/// <summary>
	/// Db json storage. will Encypt the json file
	/// </summary>
	public class DBJsonStorage
	{
        public static bool SaveConfig(string file, JsonData json)
		{
			try
			{
                string jsonstr = "/*glt*/" + LitJson.JsonMapper.ToJson(json);
				byte[] txtvbytes = System.Text.Encoding.UTF8.GetBytes(jsonstr);
				txtvbytes = GlobalDataHelper.Encypt(txtvbytes);
				System.IO.File.WriteAllBytes(file,txtvbytes);
				return true;
			}catch(Exception e)
			{
				GLConsole.Log(e);
				return false;
			}
		}
		
        public static LitJson.JsonData LoadConfig(string file)
		{
			try
			{
				byte[] txtvbytes = System.IO.File.ReadAllBytes(file);
				txtvbytes = GlobalDataHelper.Decypt(txtvbytes);
				string jsonstr = System.Text.Encoding.UTF8.GetString(txtvbytes);
				LitJson.JsonData jsonRet = LitJson.JsonMapper.ToObject(jsonstr);
				return jsonRet;
			}
			catch(Exception e)
			{
				GLConsole.Log(e);
				return null;
			}
		}
	}
	
}
