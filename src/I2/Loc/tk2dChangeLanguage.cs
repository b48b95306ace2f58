/*
 * Switches the current language by name, either through the fixed English, French and Spanish
 * helpers or directly, but only when the manager reports having that language.
 */
using UnityEngine;

namespace I2.Loc
{
	public class tk2dChangeLanguage : MonoBehaviour
	{
		public void SetLanguage_English() 	{ SetLanguage("English"); }
		public void SetLanguage_French() 	{ SetLanguage("French"); }
		public void SetLanguage_Spanish()	{ SetLanguage("Spanish"); }
		
		public void SetLanguage( string LangName )
		{
			if (LocalizationManager.HasLanguage(LangName, true, true))
				LocalizationManager.CurrentLanguage = LangName;
		}
	}
}
