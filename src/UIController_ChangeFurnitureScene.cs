/*
 * Runs a furniture-changing screen. Each furniture button, keyed by its GameObject name, maps to
 * an ActivedItemPrefabLoader, and the player browses items of that loader's type and gets buy,
 * upgrade, locked or active-toggle UI for the item shown. Start builds the maps, hooks up clicks,
 * selects the first loader, then calls LoadAll, which reloads every loader and darkens all
 * buttons. Browsing and every purchase end in ChangeItemOfCurrentLoader, which redraws labels,
 * panels and button sprites. Buttons are found again by GameObject.Find on their names, so the
 * first object in the scene with each name is the one updated.
 */
using UnityEngine;
using System.Collections.Generic;
using DAL;
using I2.Loc;

public class UIController_ChangeFurnitureScene : MonoBehaviour
{
	/// <summary>
	/// Paired by index with FurnButtons: button i selects loader i.
	/// </summary>
	public List<ActivedItemPrefabLoader> ItemLoaderList;
	public ActivedItemPrefabLoader currentLoader;
	public UIButton BuyFurnitureButton;
	public GameObject IfUseElement;
	public GameObject UpgradeButton;
	public GameObject UpgradeUI;
	public UILabel FurnitureNameLable;
	public UILabel L_UpgradeFurName;
	public UILabel L_UpgradingFurName;
	public UILabel Buy_FurnitureCoinsLabel;
	public UILabel Upgrade_FurnitureCoinsLabel;
	public UILabel Upgrade_TotalMinLabel;
	public UILabel UpgradeAccelerate_Lable;
	public List<GameObject> FurnButtons;


	public GameObject UnlockElement;
	public GameObject ItemInforUI;
	public GameObject LockedUI;
	public GameObject UpgradingTimeUI;
	public UILabel L_TimeCountShow;
	public GameObject DeepBackground_SelectorUI;
	public ParticleSystem UpgradeEffect;

	/// <summary>
	/// Price multiplier for buying past the level lock; an item with UnlockCoins 500 costs 1,500.
	/// </summary>
	private int UnlockRatio = 3;

	/// <summary>
	/// Maps a button name to its loader.
	/// </summary>
	private Dictionary<string ,ActivedItemPrefabLoader> dic = new Dictionary<string, ActivedItemPrefabLoader> ();
	/// <summary>
	/// Maps a loader to its button's "Overlay" sprite as configured at start, so it can be restored
	/// after an upgrade ends.
	/// </summary>
	private Dictionary<ActivedItemPrefabLoader ,string> DefaultLoader2Sprite = new Dictionary<ActivedItemPrefabLoader, string>();

	public bool EffectCanShow = true;
	public int EffectShowFre = 10;

		
	// Use this for initialization
	void Start ()
	{
		// If the counts differ, an error is logged and both maps stay empty, but click handlers
		// are still attached below.
		if (FurnButtons.Count == ItemLoaderList.Count) {
			for (int i = 0; i < FurnButtons.Count; i++) {
				dic.Add (FurnButtons [i].name, ItemLoaderList [i]);
				DefaultLoader2Sprite.Add(ItemLoaderList[i], FurnButtons[i].transform.Find("Overlay").GetComponent<UISprite>().spriteName);
			}
		} else {
			Debug.LogError ("Config wrong!", this.transform);
		}
		for (int i = 0; i < FurnButtons.Count; i++) {
			UIEventListener.Get (FurnButtons [i]).onClick = Furn_Clik;
		}

		// ItemLoaderList must have at least one element for this index.
		if (currentLoader == null && ItemLoaderList [0] != null) {
			ChangeCurrentLoader (ItemLoaderList [0]);
		}
		if (DeepBackground_SelectorUI == null) {
			DeepBackground_SelectorUI = GameObject.Find ("DeepBackground_SelectorUI");
		}
		LoadAll ();
	}
	
	void Furn_Clik (GameObject button)
	{
		// Clicking the button that is already selected steps to the next item, like the right
		// arrow.
		if (currentLoader == dic [button.name]) {
			CLick_Right ();
			return;
		} else {
			ChangeCurrentLoader (dic [button.name]);
		}
	}

	/// <summary>
	/// Turns seconds into localized text. For 3725: 1 hour, (3725 % 3600) / 60 = 2 minutes and 5
	/// seconds, giving "1"+Hour+"2"+Minute+"5"+Second. Zero hours or minutes are left out, but
	/// seconds always appear, so 0 gives "0"+Second.
	/// </summary>
	string SecToTimeString (int second)
	{
		string timeString = string.Empty;
		int curhour = second / 3600;
		int curMin = (second % 3600) / 60;
		int curSec = (second % 3600) % 60;
		if (curhour > 0) {
			timeString += curhour + LocalizationManager.GetTermTranslation ("Hour");
		}
		if (curMin > 0) {
			timeString += curMin + LocalizationManager.GetTermTranslation ("Minute");
		}

		timeString += curSec + LocalizationManager.GetTermTranslation ("Second");
		
		
		return timeString;
	}

	public void ChangeItemOfCurrentLoader (int dir = 0)
	{
		DeepBackground_SelectorUI.SetActive (true);
		if (!currentLoader.IsLoaded) {
			currentLoader.LoadActived ();
		}
		List<DALPetItem> ItemList = currentLoader.LoadedItem.GetItemType ().GetItemList ();

		// idx ends as the loaded item's position in its type's list. If the item is not found, idx
		// equals the list count.
		int idx = 0;
		foreach (DALPetItem item in ItemList) {
			if (item.ItemId == currentLoader.LoadedItemId) {
				break;
			}
			idx++;
		}

		// Every loader of a different item type is reset with LoadActived before the current one
		// changes item.
		foreach (ActivedItemPrefabLoader loaders in dic.Values) {
			if (loaders.GetItemTypeId () != currentLoader.GetItemTypeId ()) {
				loaders.LoadActived ();
			}
		}
		// dir is 0 to stay, 1 for right and -1 for left.
		int target = DALPetItem.FindNextIndex (ItemList, idx, dir, false);

		DALPetItem newitem = ItemList [target];
		currentLoader.LoadByItem (newitem);
		// The current loader's button is lit and the others darkened. Each sprite is copied into
		// normalSprite so UIButton keeps it.
		if (dic.ContainsValue (currentLoader)) {
			foreach (KeyValuePair<string, ActivedItemPrefabLoader> kvp in dic) {
				if (kvp.Value == currentLoader) {
					Debug.Log ("kvp.Value = " + kvp.Value + "--------------T_futn22");
					GameObject.Find (kvp.Key).GetComponent<UISprite> ().spriteName = "Light button-Saloon";
					print (kvp.Key);
				} else {
					GameObject.Find (kvp.Key).GetComponent<UISprite> ().spriteName = "Dark button-Saloon";

				}
				var button = GameObject.Find (kvp.Key).GetComponent<UIButton> ();
				button.normalSprite = button.GetComponent<UISprite> ().spriteName;
			}
		}

		// An item under upgrade shows the countdown panel instead of the info panel, and its
		// button overlay becomes "Up-Upgrading". Otherwise that overlay is put back from
		// DefaultLoader2Sprite.
		if (ItemUpgradeController.IsUpgrading (currentLoader.LoadedItemId)) {
			print (currentLoader.LoadedItemId + "is upgrading");
			UpgradingTimeUI.SetActive (true);
			ItemInforUI.SetActive (false);
			foreach (KeyValuePair<string, ActivedItemPrefabLoader> kvp in dic) {
				if (kvp.Value == currentLoader) {
					GameObject g = GameObject.Find (kvp.Key);
					g.GetComponent<UISprite> ().spriteName = "Light button-Saloon";
					g.GetComponent<UIButton>().normalSprite = g.GetComponent<UISprite>().spriteName;
					g.transform.Find("Overlay").GetComponent<UISprite>().spriteName = "Up-Upgrading";
					break;
				}
			}


		} else {
			print (currentLoader.LoadedItemId + "is not upgrading");
			UpgradingTimeUI.SetActive (false);
			ItemInforUI.SetActive (true);
			foreach (KeyValuePair<string, ActivedItemPrefabLoader> kvp in dic) {
				if (kvp.Value == currentLoader) {
					GameObject g = GameObject.Find (kvp.Key);
					var s = g.GetComponent<UIButton>();
					s.normalSprite = s.GetComponent<UISprite> ().spriteName;
					if(g.transform.Find("Overlay").GetComponent<UISprite>().spriteName == "Up-Upgrading")
					{

							g.transform.Find("Overlay").GetComponent<UISprite>().spriteName = DefaultLoader2Sprite[currentLoader];
					}
					break;
				}
			}

		}

		DALPetItem tpitem = currentLoader.LoadedItem;

		FurnitureNameLable.text = LocalizationManager.GetTermTranslation (tpitem.ItemId);
		L_UpgradingFurName.text = FurnitureNameLable.text;
		L_UpgradeFurName.text = FurnitureNameLable.text;
		// The "n0" format adds group separators and drops decimals, for example 12500 shown as
		// "12,500" in an English culture.
		Buy_FurnitureCoinsLabel.text = tpitem.UnlockCoins.ToString ("n0");
		Upgrade_FurnitureCoinsLabel.text = Buy_FurnitureCoinsLabel.text;
		Upgrade_TotalMinLabel.text = SecToTimeString (tpitem.UpgradeSeconds);
		UpgradeAccelerate_Lable.text = LocalizationManager.GetTermTranslation ("Accelerate upgrade") + " " + currentLoader.LoadedItem.ExpAcceloratorPoint.ToString () + "%";
		// Three cases. An item not bought with no upgrade time gets the buy button, plus a lock
		// label when the player's level is too low. An item not bought with upgrade time gets the
		// upgrade button. A bought item gets the active toggle.
		if (!tpitem.IsBought () && tpitem.UpgradeSeconds == 0) {


			BuyFurnitureButton.gameObject.SetActive (true);
			IfUseElement.SetActive (false);
			UpgradeButton.SetActive (false);
			if (tpitem.UnlockLevel > DALPetExp.GetCurrentLevel ()) {
				UnlockElement.SetActive (true);
				UnlockElement.transform.Find ("Unlock_Label").GetComponent<UILabel> ().text = LocalizationManager.GetTermTranslation ("Locked") + " " + currentLoader.LoadedItem.UnlockLevel.ToString ();
			} else {
				UnlockElement.SetActive (false);
			}
		} else if (!tpitem.IsBought () && tpitem.UpgradeSeconds > 0) {
			BuyFurnitureButton.gameObject.SetActive (false);
			IfUseElement.SetActive (false);
			UpgradeButton.SetActive (true);
			UnlockElement.SetActive (false);
		} else if (tpitem.IsBought ()) {
			BuyFurnitureButton.gameObject.SetActive (false);
			IfUseElement.SetActive (true);
			UpgradeButton.SetActive (false);
			UnlockElement.SetActive (false);
		}
		// Slider 0.75 means active and 0.25 inactive; Update and Click_Active treat 0.5 or less as
		// off.
		if (tpitem.IsActive ()) {
			IfUseElement.GetComponent<UISlider> ().value = 0.75f;

		} else {
			IfUseElement.GetComponent<UISlider> ().value = 0.25f;

		}
		
	}


	
	void ChangeCurrentLoader (ActivedItemPrefabLoader loader)
	{
		print ("change loader to " + loader);
		DeepBackground_SelectorUI.SetActive (true);
		currentLoader = loader;
		loader.LoadActived ();
		List<DALPetItem> itemlist = currentLoader.LoadedItem.GetItemType ().GetItemList ();
		// If an item of this type is upgrading, the loader switches to it. When several are
		// upgrading, the last one in the list wins.
		foreach (DALPetItem item in itemlist) {

			if (ItemUpgradeController.IsUpgrading (item.ItemId)) {
				currentLoader.LoadByItem (item);
				
				
				
			}
		}
		ChangeItemOfCurrentLoader (0);
	}
	
	void LoadAll ()
	{
		// Every loader is unloaded before any is loaded again, then all buttons are set dark and
		// the selector background is hidden.
		DeepBackground_SelectorUI.SetActive (false);
		foreach (ActivedItemPrefabLoader loaders in ItemLoaderList) {
			loaders.Unload ();
		}
		
		foreach (ActivedItemPrefabLoader loaders in ItemLoaderList) {
			loaders.Load ();
		}
		foreach (KeyValuePair<string,ActivedItemPrefabLoader> kvp in dic) {
			GameObject.Find (kvp.Key).GetComponent<UISprite> ().spriteName = "Dark button-Saloon";
			var button =GameObject.Find (kvp.Key).GetComponent<UIButton> ();
			button.normalSprite =button.GetComponent<UISprite>().spriteName;
		}
	}
	
	void OnNotEnoughConis ()
	{
		print ("not engouth coins to buy " + currentLoader.LoadedItem);
		
	}
	
	void OnNotEnoughLevels ()
	{
		print ("not engouth level to buy " + currentLoader.LoadedItem);
		
		LockedUI.SetActive (true);
		// The locked popup shows the required level and the locked price, UnlockCoins times
		// UnlockRatio.
		LockedUI.transform.Find ("1-Sprite-greenBG/2-Sprite-transparentBG/UnlockLevelInfor_Label").GetComponent<UILabel> ().text = LocalizationManager.GetTermTranslation ("UnlockLevel") + " " + currentLoader.LoadedItem.UnlockLevel.ToString ();
		LockedUI.transform.Find ("1-Sprite-greenBG/BuyLocked_Button/UpgradeNumber_Label").GetComponent<UILabel> ().text = (currentLoader.LoadedItem.UnlockCoins * UnlockRatio).ToString ();
	}

	public void Click_LockBuy ()
	{
		// The locked purchase skips the level check, and needs and takes UnlockRatio times the coins.
		if (DALPetExp.GetCoinCount () < currentLoader.LoadedItem.UnlockCoins * UnlockRatio) {
			
			OnNotEnoughConis ();
			return;
		}
			
		UnlockElement.SetActive (false);
		LockedUI.SetActive (false);

		Buy (UnlockRatio);

		
	}


	/// <summary>
	/// Charges the plain UnlockCoins. Buy runs only if AddUpgradingItem accepts the item, and
	/// because the item is then upgrading, Buy does not activate it.
	/// </summary>
	public void Click_UpgredeBuy ()
	{
		
		if (DALPetExp.GetCoinCount () < currentLoader.LoadedItem.UnlockCoins) {
			
			OnNotEnoughConis ();
			return;
		}
		UpgradeUI.SetActive (false);
		print (currentLoader.LoadedItem + "click buy upgrade");
		
		if (ItemUpgradeController.AddUpgradingItem (currentLoader.LoadedItemId, currentLoader.LoadedItem.UpgradeSeconds)) {
			print (currentLoader.LoadedItem + "is upgrading");
			Buy ();
		}
	}


		
	/// <summary>
	/// ratio multiplies the coins taken. An item is activated and ChangeFurnitureEffect.IsChanged
	/// set only when it is not upgrading, and the view is redrawn either way.
	/// </summary>
	private void Buy (int ratio = 1)
	{
		if (currentLoader.LoadedItem.Buy () == null) {
			print ("No " + currentLoader.LoadedItem + "Buy Event");
		}
		
		Debug.Log ("Buy" + currentLoader.LoadedItem);
		
		DALPetExp.SubCoin (currentLoader.LoadedItem.UnlockCoins * ratio);
		
		if (!ItemUpgradeController.IsUpgrading (currentLoader.LoadedItemId)) {
			currentLoader.LoadedItem.Active ();
			ChangeFurnitureEffect.IsChanged = true;
		}
		ChangeItemOfCurrentLoader (0);
		
	}
	
	/// <summary>
	/// Coins are checked before level. A level shortfall opens the locked popup, which offers
	/// Click_LockBuy.
	/// </summary>
	public void Click_Buy ()
	{
		
		if (DALPetExp.GetCoinCount () < currentLoader.LoadedItem.UnlockCoins) {
			
			OnNotEnoughConis ();
			return;
		}
		if (DALPetExp.GetCurrentLevel () < currentLoader.LoadedItem.UnlockLevel) {
			OnNotEnoughLevels ();
			return;
		}
		Buy ();
		
	}

	public void Click_Active ()
	{
		Debug.Log("Click_Active");
		UISlider active_Slider = IfUseElement.GetComponent<UISlider> ();
		if (currentLoader.LoadedItem == null) {
			currentLoader.LoadActived ();
		}
		// Slider at 0.5 or less activates the item. Otherwise it is deactivated, the first item of
		// its type is activated in its place, and LoadAll refreshes every loader.
		if (active_Slider.value <= 0.5) {
			currentLoader.LoadedItem.Active ();
			Debug.Log ("Slider active");
			active_Slider.value = 0.75f;

			ChangeFurnitureEffect.IsChanged = true;
		} else {

			currentLoader.LoadedItem.UnActive ();
			currentLoader.LoadedItem.GetItemType ().GetItemList () [0].Active ();
			Debug.Log ("Slider Unactive");
			LoadAll ();
			active_Slider.value = 0.25f;
		}
		// The slider is finally set from the item's real IsActive state, overriding the values set
		// above.
		if (currentLoader.LoadedItem.IsActive ()) {
			IfUseElement.GetComponent<UISlider> ().value = 0.75f;
			
		} else {
			IfUseElement.GetComponent<UISlider> ().value = 0.25f;
			
		}
	}
	
	public void CLick_Right ()
	{
		ChangeItemOfCurrentLoader (1);
	}
	
	public void CLick_Left ()
	{
		ChangeItemOfCurrentLoader (-1);
	}
	

	// Update is called once per frame
	void Update ()
	{
		// Keeps the thumb sprite matched to the slider side every frame.
		UISprite temp = IfUseElement.transform.Find ("StatusSprite_Thumb").GetComponent<UISprite> ();
		if (IfUseElement.GetComponent<UISlider> ().value <= 0.5) {
			temp.spriteName = "Cancel-Cloakroom";
		} else {
			temp.spriteName = "Confirm-Cloakroom";
		}

		// Refreshes the countdown every frame while the shown item is loaded and upgrading.
		if (currentLoader.IsLoaded) {
			if (ItemUpgradeController.IsUpgrading (currentLoader.LoadedItemId)) {
				L_TimeCountShow.text = SecToTimeString (ItemUpgradeController.GetSecondsToCompelete (currentLoader.LoadedItemId));
			}
		}
	}
}
