// Stand-in for I2 Localization's Localize component (writes its term's translation to a UILabel on its GameObject) and ResourceManager.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string mTerm = string.Empty;
		public string mTermSecondary = string.Empty;
		public LocalizeCallback LocalizeCallBack = new LocalizeCallback();
		public static string MainTranslation, SecondaryTranslation;

		public string Term { get { return mTerm; } set { SetTerm(value); } }
		public string SecondaryTerm { get { return mTermSecondary; } set { SetTerm(null, value); } }

		void OnEnable() {
			OnLocalize();
		}

		public void SetTerm(string primary) {
			SetTerm(primary, null);
		}

		public void SetTerm(string primary, string secondary) {
			if (!string.IsNullOrEmpty(primary)) mTerm = primary;
			if (!string.IsNullOrEmpty(secondary)) mTermSecondary = secondary;
			OnLocalize();
		}

		// Translates the terms, lets LocalizeCallBack edit MainTranslation, then writes it to the UILabel (a missing translation leaves the label as it is).
		public void OnLocalize() {
			if (!enabled || !gameObject.activeInHierarchy || string.IsNullOrEmpty(mTerm)) return;
			MainTranslation = LocalizationManager.GetTermTranslation(mTerm);
			SecondaryTranslation = string.IsNullOrEmpty(mTermSecondary) ? null : LocalizationManager.GetTermTranslation(mTermSecondary);
			if (LocalizeCallBack != null && LocalizeCallBack.Target != null && !string.IsNullOrEmpty(LocalizeCallBack.MethodName))
				LocalizeCallBack.Target.gameObject.SendMessage(LocalizeCallBack.MethodName, this, SendMessageOptions.DontRequireReceiver);
			var label = GetComponent<UILabel>();
			if (label != null && MainTranslation != null) label.text = MainTranslation;
		}
	}

	// The real field is an I2.EventCallback, which lives in src/I2 where stubs cannot see it; same fields.
	[System.Serializable]
	public class LocalizeCallback
	{
		public MonoBehaviour Target;
		public string MethodName = string.Empty;
	}

	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T>(string path) where T : Object;
	}

	public class ResourceManager
	{
		static ResourceManager mInstance;
		public static ResourceManager pInstance { get { return mInstance ?? (mInstance = new ResourceManager()); } }

		public List<IResourceManager_Bundles> mBundleManagers = new List<IResourceManager_Bundles>();
	}
}
