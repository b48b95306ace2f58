using UnityEngine;
using System.IO;


namespace DB
{
	/// <summary>
	/// Platform helper provide for cross platforms data reading, for mobile devices will use persistence data path
	/// but for PC platform will use streaming assertspath;
	/// 
	/// As for C# file saving will won't care streaming data path
	/// </summary>
	public class PlatformHelper
	{
		public PlatformHelper ()
		{
		}
		
	
		public static string StreamingAssertsPath()
		{
			return Application.streamingAssetsPath;
		}
		
		/// <summary>
		/// The only location that keeps written files between runs on every platform. DALPetStatus
		/// saves here.
		/// </summary>
		public static string PersistenceDataPath()
		{
			return Application.persistentDataPath;
		}
		
		public static string StreamingAssertsPathForWWW()
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				return Application.streamingAssetsPath;
			case RuntimePlatform.IPhonePlayer:
				return Application.streamingAssetsPath;
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
				return "file://"+Application.streamingAssetsPath;
			default:
				return Application.streamingAssetsPath;
			}
		}
		
		public static WWW WWWStreamingAssertsPath(string fileRelativePath)
		{
			WWW installedFile =  new WWW(Path.Combine(StreamingAssertsPathForWWW(), fileRelativePath));
			return installedFile;
		}
		
		
	}
}
