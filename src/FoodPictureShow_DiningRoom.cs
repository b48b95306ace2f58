/*
 * Adds one FoodUI copy to FoodUIGrid per InitTheShowObject call, giving its "Control - Colored
 * Button" child the food store atlas loaded at Start and the sprite named by FoodSpriteName.
 * FoodNumber counts those additions. Exceptions from loading or sprite setup are only logged.
 */
using UnityEngine;

public class FoodPictureShow_DiningRoom : MonoBehaviour {

    
    /// <summary>
    /// Unsigned counter of shown foods.
    /// </summary>
    private uint FoodNumber= 0;
    public GameObject NoFoodUI;
    public GameObject FoodUI;
    public string FoodSpriteName = string.Empty;
    public UIGrid FoodUIGrid;
    private UIAtlas FoodAtlas;
	// Use this for initialization
    void Start()
    {
        try
        {
            FoodAtlas = (UIAtlas)Resources.Load("FoodStore_Atlas/FoodStore Atlas", typeof(UIAtlas));           
        }
        catch (System.Exception ex)
        {
            
            Debug.Log(ex.Message);
        }
        

    }

    public void InitTheShowObject(int count,string foodSpName)
    {
        FoodNumber++;
        GameObject modle_object = (GameObject)Instantiate(FoodUI);
        modle_object.transform.parent = FoodUIGrid.transform;
        modle_object.transform.localPosition = new Vector3(0, 0, 0);
        modle_object.transform.localRotation = Quaternion.identity;
        modle_object.transform.localScale = new Vector3(1, 1, 1);
        GameObject FoodItemInImage = modle_object.transform.Find("Control - Colored Button").gameObject;
        try
        {
           
            FoodItemInImage.GetComponent<UISprite>().atlas = FoodAtlas;
			// The sprite name comes from the FoodSpriteName field, not from the foodSpName
			// argument.
			FoodItemInImage.GetComponent<UISprite>().spriteName = FoodSpriteName;
            
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

        FoodUIGrid.Reposition();
        

    }

    public void DecreaseFoodNumber()
    {
        // The guard keeps the uint from wrapping: 0 minus 1 would become uint.MaxValue.
        if (FoodNumber >=1)
        FoodNumber--;
    }

		
}
