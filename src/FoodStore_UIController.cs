/*
 * Food store menu. At Start every UIEventListener in the scene is treated as a category button
 * named by an item type id. Buttons above the pet's level get a lock sprite. A click stores the
 * button name in the static CurrentPage and opens Scene_PickFood.
 */
using UnityEngine;
using DAL;

public class FoodStore_UIController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UIEventListener[] uies = GameObject.FindObjectsOfType<UIEventListener> ();

		foreach (UIEventListener uie in uies)
		{
			// Each listener's name must be an existing DALItemType id. Locked buttons still get
			// the click handler.
			if (DALPetExp.GetCurrentLevel()<DAL.DALItemType.GetObjById(uie.name).UnlockLevel)
			{
				uie.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "Lock-Upgradeawards";
			}
			uie.onClick = ClickFoodButton;
		}
	}

	//Button Click
	public static string CurrentPage = string.Empty;
	public void ClickFoodButton(GameObject sender)
	{
		CurrentPage = sender.name;
		print (CurrentPage);
		SceneChangerBehaviourScript.GotoScene ("Scene_PickFood", true);
	}

}
