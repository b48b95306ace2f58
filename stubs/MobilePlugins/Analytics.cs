// Stand-in for the Flurry analytics wrapper (namespace Analytics): nothing is sent; sessions, log level and events are recorded.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
	public enum LogLevel { None, CriticalOnly, Debug, All }

	public interface IAnalytics
	{
		void StartSession(string iOSApiKey, string androidApiKey);
		void SetLogLevel(LogLevel level);
		void LogEvent(string eventName, Dictionary<string, string> parameters);
	}

	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		static T mInstance;

		public static T Instance {
			get {
				if (mInstance == null) {
					mInstance = Object.FindObjectOfType<T>();
					if (mInstance == null) mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
					Object.DontDestroyOnLoad(mInstance.gameObject);
				}
				return mInstance;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry>, IAnalytics
	{
		public List<string[]> Sessions = new List<string[]>();
		public LogLevel Level = LogLevel.None;
		public List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public void StartSession(string iOSApiKey, string androidApiKey) { Sessions.Add(new[] { iOSApiKey, androidApiKey }); }
		public void SetLogLevel(LogLevel level) { Level = level; }
		/// <summary>
		/// This stub only appends the event to Events, and nothing leaves the process; the Flurry
		/// SDK sends it to the Flurry service.
		/// </summary>
		public void LogEvent(string eventName, Dictionary<string, string> parameters) {
			Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
		}
	}
}
