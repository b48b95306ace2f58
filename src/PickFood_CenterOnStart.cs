/*
 * After a short delay, centers the food store scroll view on the page whose name matches
 * FoodStore_UIController.CurrentPage, then hides _sprite_bg a moment later.
 */
using UnityEngine;
using System.Collections;

public class PickFood_CenterOnStart : MonoBehaviour
{
    public GameObject _sprite_bg;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.05f);
        Center();
        yield return new WaitForSeconds(0.1f);
        _sprite_bg.SetActive(false);
    }

    void Center()
    {
        var _id = FoodStore_UIController.CurrentPage;
        var _ts = FindObjectsOfType<UICenterOnClick>();
        foreach(var t in _ts)
        {
            if(t.name == _id)
            {
                Debug.Log("center on : "+_id);
                // The high spring strength makes the centering snap almost at once. Only the first
                // UICenterOnChild found is used.
                FindObjectOfType<UICenterOnChild>().springStrength = 1000;
                FindObjectOfType<UICenterOnChild>().CenterOn(t.transform);
                return;
            }
        }

        Debug.LogWarning("not found Page : " + _id);
    }
}
