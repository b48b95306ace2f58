/*
 * Sets a label from a localization key and selects the popup entry whose text equals the system
 * language name.
 */
using UnityEngine;

public class MyLocalization : MonoBehaviour {
	public string _MyKey;
	public string _MyLanguage;
	public UILabel _Mylable;
	public UIPopupList _MyPopList;
	// Use this for initialization
	void Start () {
	
	}


	public string GetKeyValue(string key){
		return Localization.Get (key);
	}
    public void ChangedLabelText()
    {
        Debug.Log(GetKeyValue(_MyKey));
        Debug.Log(Application.systemLanguage.ToString());
        // The popup changes only when one of its items exactly matches the system language name.
        if (_MyPopList.items.Exists(s => s != null  &&   s==Application.systemLanguage.ToString()))
        {
           _MyPopList.value = Application.systemLanguage.ToString();
        }
        if (GetKeyValue(_MyKey) != null)    
        {
           
            _Mylable.text = GetKeyValue(_MyKey);
        }
        else {
            // If the lookup returns null, the label gets a single space.
            _Mylable.text = " ";
        }
	}
}
