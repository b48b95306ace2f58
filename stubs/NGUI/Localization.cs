// Stand-in for NGUI's Localization: reads the Resources TextAsset "Localization", a CSV table "KEY,English,French,..." (first row: the languages; then one key per row).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization {
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static int mLanguageIndex = -1;
	static string mLanguage;

	// Defaults to the table's first language. A language the table lacks is kept, and Get then returns keys.
	public static string language {
		get { Load(); return mLanguage; }
		set {
			Load();
			mLanguage = value;
			mLanguageIndex = mLanguages == null ? -1 : System.Array.IndexOf(mLanguages, value);
		}
	}

	// The value in the current language (the first language's when empty), or the key itself when missing.
	public static string Get(string key) {
		Load();
		string[] vals;
		if (key != null && mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals)) {
			string s = mLanguageIndex < vals.Length ? vals[mLanguageIndex] : null;
			return string.IsNullOrEmpty(s) && vals.Length > 0 ? vals[0] : s;
		}
		return key;
	}

	static void Load() {
		if (mLanguages != null) return;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<List<string>> rows = ReadCSV(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; ++i)
			if (rows[i].Count > 0 && rows[i][0].Length > 0) mDictionary[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
		if (mLanguage == null) mLanguage = mLanguages[0];
		mLanguageIndex = System.Array.IndexOf(mLanguages, mLanguage);
	}

	// Comma-separated; fields may be quoted ("" inside quotes is a quote, and quoted fields may hold commas and line breaks).
	static List<List<string>> ReadCSV(string text) {
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i) {
			char c = text[i];
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			} else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
			else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(field.ToString()); field.Clear();
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			} else field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
