/*
 * Food picture button that forwards a click to the scene's EatFoodUIController_DiningRoom. Its
 * ItemId and sprite come from its parent row's name.
 */
using UnityEngine;

public class FoodSpriteButton_DiningRoom : MonoBehaviour {

    private EatFoodUIController_DiningRoom TargetComponent;
    public string ItemId = string.Empty;
    void Start()
    {
		TargetComponent = GameObject.FindObjectOfType<EatFoodUIController_DiningRoom> ();

		// Rows are named by item id, so this overwrites any ItemId assigned before Start with that
		// same name.
		this.transform.GetComponent<UISprite> ().spriteName = transform.parent.name;
        ItemId = this.transform.parent.name;
    }

    public void FoodButtonClick()
    {
        if (TargetComponent != null)
        {
           TargetComponent.Eat(this.gameObject, true);
        }
        else
        {
            Debug.Log("Eat function target is null");
        }
           
    }        
}
