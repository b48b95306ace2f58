using UnityEngine;
using System.Collections.Generic;
namespace I2.Loc
{
	
	//--[ Example to change the language ]--------------------
	public class ToggleLanguage : MonoBehaviour
	{
		void Start ()
		{
			Invoke("test", 3);
		}
		
		/// <summary>
		/// Sets the next language and reschedules itself every 3 seconds. The index wraps to 0 after
		/// the last language, and an unknown current language also gives 0.
		/// </summary>
		void test()
		{
			List<string> AllLanguages = LocalizationManager.GetAllLanguages();
			int i = AllLanguages.IndexOf(LocalizationManager.CurrentLanguage);
			
			if (i<0) 	i=0;
			else 		i = (i+1)%AllLanguages.Count;
			LocalizationManager.CurrentLanguage = AllLanguages[i];
			
			Invoke("test", 3);
		}
	}
}
