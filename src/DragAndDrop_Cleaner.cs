/*
 * Shows the HS_CleanFace object while the cleaner is dragged and hides it on release, looking it
 * up by name when unassigned. After the base release it asks the parent grid, if any, to
 * reposition.
 */
using UnityEngine;

public class DragAndDrop_Cleaner :UIDragDropItem
{
    public GameObject FaceCleaner_hot;
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        if (FaceCleaner_hot == null)
        {
            FaceCleaner_hot = GameObject.Find("HS_CleanFace");
        }

        FaceCleaner_hot.SetActive(true);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        if (mGrid != null)
        {
            mGrid.repositionNow = true;
        }

        if (FaceCleaner_hot == null)
        {
            FaceCleaner_hot = GameObject.Find("HS_CleanFace");
        }

        FaceCleaner_hot.SetActive(false);

    }
}
