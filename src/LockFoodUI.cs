using UnityEngine;
using DAL;

/// <summary>
/// One page of the food scroll view; shows a lock overlay while the pet's level is below the food's
/// unlock level, and resizes itself to the scroll panel width.
/// </summary>
public class LockFoodUI : MonoBehaviour
{
    #region GameObject or UIWidget
    public GameObject LockedUI;
    private UIPanel ScrollPanel;
    private UIWrapContent WrapContent;
    public UI2DSprite Background;

    private LockFoodUI[] LockFoodUIs;
    #endregion

    #region DataVariable

    /// <summary>
    /// if itemId == "Food*" :  this LockFooduiId is Foo* foods dispaly ui index 
    /// </summary>
    public int index;

    #endregion

    #region StaticEngineThread

    // Use this for initialization
	void Start ()
    {
        if (LockedUI == null)
        {
            LockedUI = transform.Find("Locked").gameObject;
        }

        // The overlay is shown only when UnlockLevel is greater than the current level, so a food
        // unlocks exactly at its UnlockLevel.
        LockedUI.SetActive(DALItemType.GetObjById(gameObject.name).UnlockLevel > DALPetExp.GetCurrentLevel());
        //lable name   hard code
        LockedUI.transform.Find("1-Sprite-greenBG/2-Sprite-transparentBG/Label").GetComponent<UILabel>().text = 
            string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UnlockLevel{0}"), DALItemType.GetObjById(gameObject.name).UnlockLevel.ToString());

        print(DALItemType.GetObjById(gameObject.name).ItemTypeId + " unlock level" + DALItemType.GetObjById(gameObject.name).UnlockLevel);

        if (Background == null)
        {
            Background = transform.Find("UISlicedSprite_Background").GetComponent<UI2DSprite>();
        }

        if (ScrollPanel == null)
        {
            ScrollPanel = GameObject.Find("Scroll View").GetComponent<UIPanel>();
        }

        if (WrapContent == null)
        {
            WrapContent = FindObjectOfType<UIWrapContent>();
        }

        // Every page is collected so one page noticing a width change can resize all of them at
        // once.
        LockFoodUIs = FindObjectsOfType<LockFoodUI>();

        SetPixelPerfect();
	}

    /// <summary>
    /// set pixel perfect
    /// pixel perfect:
    ///   在手机设备中显示之前设计合理清断的图像
    /// </summary>
    void SetPixelPerfect()
    {
        // Each page is one panel wide, so the page at index 2 on a 720-wide panel sits at x =
        // 1440.
        WrapContent.itemSize = (int)ScrollPanel.width;
        Background.SetDimensions((int)ScrollPanel.width, (int)ScrollPanel.height);
        LockedUI.GetComponent<UI2DSprite>().SetDimensions((int)ScrollPanel.width, (int)ScrollPanel.height);
        //set index position local 
        transform.localPosition = new Vector3(index * (int)ScrollPanel.width, 0, 0);

        //look ui sprite anchors fix all sprite
        foreach (UISprite sprite in FindObjectsOfType<UISprite>())
            sprite.ResetAnchors();
    }

    // Update is called once per frame
    void Update ()
    {
        //update uisprite scroll screen size float
        if (WrapContent.itemSize != (int)ScrollPanel.width)
        {
            // The scroll position is reset to the origin before relayout so the old offset does
            // not point between pages at the new width.
            ScrollPanel.transform.localPosition = new Vector3(0, 0, 0);
            ScrollPanel.clipOffset = new Vector2(0, 0);
            // SetPixelPerfect updates itemSize, so this branch runs once per width change rather
            // than every frame.
            foreach(var ui in LockFoodUIs)
            {
                ui.SetPixelPerfect();
            }
        }
    }
    #endregion
}
