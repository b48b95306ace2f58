// Stand-in for I2 Localization's LocalizationManager/LanguageSource (terms and languages from Resources/I2Languages.txt, a tab-separated table).
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static List<LanguageSource> Sources = new List<LanguageSource>();
		public static List<RegisterGlobalParameters> ParamManagers = new List<RegisterGlobalParameters>();
		static string mCurrentLanguage;
		static LanguageSource mGlobalSource;

		public static string CurrentLanguage {
			get {
				UpdateSources();
				if (mCurrentLanguage == null) {
					var all = GetAllLanguages();
					mCurrentLanguage = GetSupportedLanguage(Application.systemLanguage.ToString(), true) ?? (all.Count > 0 ? all[0] : string.Empty);
				}
				return mCurrentLanguage;
			}
			set {
				string lang = GetSupportedLanguage(value, true) ?? value;
				if (lang == mCurrentLanguage) return;
				mCurrentLanguage = lang;
				LocalizeAll();
			}
		}

		/// <summary>
		/// In this stub the global source is built once, from the Resources text asset I2Languages
		/// read as a tab-separated table, and is then moved to the front of Sources.
		/// </summary>
		public static void UpdateSources() {
			Sources.RemoveAll(s => s == null);
			if (mGlobalSource != null) return;
			var go = new GameObject("I2Languages");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			var asset = Resources.Load<TextAsset>("I2Languages");
			mGlobalSource = go.AddComponent<LanguageSource>();
			mGlobalSource.Import(asset != null ? asset.text : string.Empty);
			Sources.Remove(mGlobalSource);
			Sources.Insert(0, mGlobalSource);
		}

		/// <summary>
		/// SkipDisabled is ignored in this stub, so every language of every source is returned,
		/// first source first and repeats dropped, whereas I2 can leave out languages marked
		/// disabled.
		/// </summary>
		public static List<string> GetAllLanguages(bool SkipDisabled = true) {
			UpdateSources();
			var res = new List<string>();
			foreach (var s in Sources)
				foreach (var l in s.mLanguages)
					if (!res.Contains(l)) res.Add(l);
			return res;
		}

		/// <summary>
		/// Initialize and SkipDisabled are ignored here, and only the name match decides, exact or
		/// with the region cut off; I2 uses them to set itself up first and to skip disabled
		/// languages.
		/// </summary>
		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true) {
			return GetSupportedLanguage(Language, AllowDiscartingRegion) != null;
		}

		static string GetSupportedLanguage(string name, bool discardRegion) {
			if (string.IsNullOrEmpty(name)) return null;
			var all = GetAllLanguages();
			foreach (var l in all)
				if (string.Equals(l, name, System.StringComparison.OrdinalIgnoreCase)) return l;
			if (discardRegion)
				foreach (var l in all)
					if (string.Equals(StripRegion(l), StripRegion(name), System.StringComparison.OrdinalIgnoreCase)) return l;
			return null;
		}

		static string StripRegion(string lang) {
			int i = lang.IndexOfAny(new[] { '(', '-', '[' });
			return (i < 0 ? lang : lang.Substring(0, i)).Trim();
		}

		// The term's text in the current language with {[PARAM]} replaced; null when the term or its translation is missing.
		public static string GetTermTranslation(string Term) {
			string lang = CurrentLanguage;
			foreach (var s in Sources) {
				string t = s.GetTranslation(Term, lang);
				if (t != null) return ApplyLocalizationParams(t);
			}
			return null;
		}

		public static string ApplyLocalizationParams(string translation) {
			ParamManagers.RemoveAll(p => p == null);
			int i = 0;
			while ((i = translation.IndexOf("{[", i, System.StringComparison.Ordinal)) >= 0) {
				int end = translation.IndexOf("]}", i, System.StringComparison.Ordinal);
				if (end < 0) break;
				string param = translation.Substring(i + 2, end - i - 2), value = null;
				foreach (var m in ParamManagers)
					if ((value = m.GetParameterValue(param)) != null) break;
				if (value == null) { i = end; continue; }
				translation = translation.Substring(0, i) + value + translation.Substring(end + 2);
				i += value.Length;
			}
			return translation;
		}

		public static void LocalizeAll() {
			foreach (var l in Object.FindObjectsOfType<Localize>()) l.OnLocalize();
		}
	}

	public class LanguageSource : MonoBehaviour
	{
		public List<string> mLanguages = new List<string>();
		public Dictionary<string, string[]> mTerms = new Dictionary<string, string[]>();

		void Awake() {
			if (!LocalizationManager.Sources.Contains(this)) LocalizationManager.Sources.Add(this);
		}

		void OnDestroy() {
			LocalizationManager.Sources.Remove(this);
		}

		public List<string> GetLanguages(bool SkipDisabled = true) {
			return new List<string>(mLanguages);
		}

		// Reads a table: a header "Key<TAB>Language1<TAB>Language2...", then one "Term<TAB>Translation1..." row per term.
		public void Import(string table) {
			mLanguages.Clear();
			mTerms.Clear();
			foreach (var raw in table.Split('\n')) {
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0) continue;
				var cells = line.Split('\t');
				if (mLanguages.Count == 0) {
					for (int i = 1; i < cells.Length; i++) mLanguages.Add(cells[i].Trim());
					continue;
				}
				var tr = new string[mLanguages.Count];
				for (int i = 0; i < tr.Length && i + 1 < cells.Length; i++) tr[i] = cells[i + 1].Replace("\\n", "\n");
				mTerms[cells[0]] = tr;
			}
		}

		public string GetTranslation(string term, string language) {
			int i = mLanguages.IndexOf(language);
			if (term == null || i < 0 || !mTerms.TryGetValue(term, out var tr)) return null;
			return string.IsNullOrEmpty(tr[i]) ? null : tr[i];
		}
	}

	public class RegisterGlobalParameters : MonoBehaviour
	{
		public virtual void OnEnable() {
			if (!LocalizationManager.ParamManagers.Contains(this)) LocalizationManager.ParamManagers.Add(this);
		}

		public virtual void OnDisable() {
			LocalizationManager.ParamManagers.Remove(this);
		}

		public virtual string GetParameterValue(string Param) {
			return null;
		}
	}
}
