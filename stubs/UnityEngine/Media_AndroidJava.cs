// Stand-in for UnityEngine's AndroidJavaObject/AndroidJavaClass bridge (no Java: records each call in AndroidJavaObject.Calls).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject {
		// Stand-in only: every constructor/call in order, e.g. "new android.content.Intent(...)", "CallStatic android.net.Uri.parse(...)",
		// "GetStatic com.unity3d.player.UnityPlayer.currentActivity", "Call com.unity3d.player.UnityPlayer.currentActivity.startActivity(new android.content.Intent(...))".
		public static readonly List<string> Calls = new List<string>();

		protected readonly string className, desc;

		AndroidJavaObject(string className, string desc, bool record) {
			this.className = className;
			this.desc = desc;
			if (record) Calls.Add(desc);
		}

		public AndroidJavaObject(string className, params object[] args) : this(className, "new " + className + Args(args), true) { }

		protected AndroidJavaObject(string className) : this(className, className, false) { }

		static string Args(object[] args) => "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")";

		static T Result<T>(string desc) {
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(null, desc, false);
			return typeof(T) == typeof(string) ? (T)(object)desc : default;
		}

		public void Call(string methodName, params object[] args) => Calls.Add("Call " + desc + "." + methodName + Args(args));

		public T CallStatic<T>(string methodName, params object[] args) {
			string d = className + "." + methodName + Args(args);
			Calls.Add("CallStatic " + d);
			return Result<T>(d);
		}

		// A static field reads back as its qualified name for strings, a new object for AndroidJavaObject, default otherwise.
		public T GetStatic<T>(string fieldName) {
			Calls.Add("GetStatic " + className + "." + fieldName);
			return Result<T>(className + "." + fieldName);
		}

		public override string ToString() => desc;
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
