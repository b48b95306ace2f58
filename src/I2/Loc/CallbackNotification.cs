/*
 * When Localize's main translation is non-empty, replaces each {PLAYER_COLOR} in it with the
 * translation of the Color/Red term.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour
	{
		public void OnModifyLocalization()
		{
			if (string.IsNullOrEmpty(Localize.MainTranslation))
				return;
			
			string Red = LocalizationManager.GetTermTranslation ("Color/Red");
			Localize.MainTranslation = Localize.MainTranslation.Replace ("{PLAYER_COLOR}", Red);
		}
	}
}
