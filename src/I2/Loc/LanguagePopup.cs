/*
 * On Start, fills the sibling UIPopupList with the source's languages and selects the current one,
 * or the first if it is absent; each later selection becomes the current language.
 */
using UnityEngine;

namespace I2.Loc
{
	public class LanguagePopup : MonoBehaviour 
	{
		public LanguageSource Source;
		
		void Start()
		{
			UIPopupList pPopup = GetComponent<UIPopupList>();
			pPopup.items = Source.GetLanguages();
			EventDelegate.Add(pPopup.onChange, OnValueChange );
			
			int i = pPopup.items.IndexOf(LocalizationManager.CurrentLanguage);
			pPopup.value = pPopup.items[ i>=0 ? i : 0 ];
		}
		
		public void OnValueChange()
		{
			LocalizationManager.CurrentLanguage = UIPopupList.current.value;
		}
	}
}
