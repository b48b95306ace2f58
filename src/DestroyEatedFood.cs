/*
 * Every frame it passes each child of this object, with false, to the dining-room controller's Eat
 * and logs it.
 */
using UnityEngine;

public class DestroyEatedFood : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        if (this.transform.childCount > 0)
        {
            foreach (Transform item in this.transform)
            {
                FindObjectOfType<EatFoodUIController_DiningRoom>().GetComponent<EatFoodUIController_DiningRoom>().Eat(item.gameObject, false);
                print("Eat"+ item.gameObject);
            }
        }
    }
}
