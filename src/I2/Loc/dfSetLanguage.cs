/*
 * On OnClick, makes Language the current language if the manager reports having it.
 */
using UnityEngine;

namespace I2.Loc
{
	public class dfSetLanguage : MonoBehaviour
	{
		public string Language;
		
		void OnClick()
		{
			if (I2.Loc.LocalizationManager.HasLanguage(Language, true, true))
				I2.Loc.LocalizationManager.CurrentLanguage = Language;
		}
	}
}
