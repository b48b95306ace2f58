/*
 * Food item drag for the dining room that overrides NGUI's drag start and release without calling
 * the base versions. While dragging, the MaskTouchFace collider is on and the item's own button or
 * collider is off. On release the drop counts only on EatedFoodContainer and only while the
 * controller is not full. The item is then eaten; otherwise it snaps back to local position (0,
 * 48, 0).
 */
using UnityEngine;

public class DiningRoomDragAndDropItem :UIDragDropItem
{
    Transform ItemParent;
    Transform dragItem;
    GameObject MaskTouchFace;

    protected override void OnDragDropStart()
    {
        MaskTouchFace = GameObject.Find("MaskTouchFace");
        if (MaskTouchFace != null)
        {
            MaskTouchFace.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            print("can not find MaskTouchFace");
        }
        
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        else if (mCollider2D != null) mCollider2D.enabled = false;

        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        // Clears any pending reposition on the first UIGrid found in the scene.
        FindObjectOfType<UIGrid>().repositionNow= false;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        if (MaskTouchFace != null)
        {
            MaskTouchFace.GetComponent<BoxCollider>().enabled = false;
        }

        cloneOnDrag = false;

        if (FindObjectOfType<EatFoodUIController_DiningRoom>().IsFull())
        {
            surface = null;
        }

        if (mButton != null) mButton.isEnabled = true;
        else if (mCollider != null) mCollider.enabled = true;
        else if (mCollider2D != null) mCollider2D.enabled = true;

        if (surface != null && surface.name == "EatedFoodContainer")
        {
            //实现EatFoodUIController单例吃食物的方法
            FindObjectOfType<EatFoodUIController_DiningRoom>().GetComponent<EatFoodUIController_DiningRoom>().Eat(gameObject, false);
        }
        else
        {
            transform.localPosition = new Vector3(0, 48f, 0);
        }
    }
}
