/*
 * Drives a multi-category wardrobe screen. Each category button selects one
 * ActivedItemPrefabLoader, found by item type id on the GLAniController object. Start matches
 * TypeIds to loaders, pairs them with Btns by position and hooks every button's click. Clicking a
 * new category makes it current, and clicking the current one steps right. Every refresh unloads
 * and reloads all loaders, highlights the current button, loads the chosen item into the current
 * loader and rewrites the name, price, buy, lock and in-use controls. Activating a top or pants
 * also activates the first T_dress item.
 */
using DAL;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class ChangeHeadPartUI : MonoBehaviour
{
    public ActivedItemPrefabLoader[] AllRunTimeLoaders;
    public ActivedItemPrefabLoader[] RunTimeLoaders;

    public ActivedItemPrefabLoader Top;
    public ActivedItemPrefabLoader Hair;
    public ActivedItemPrefabLoader Glass;
    public ActivedItemPrefabLoader Pants;
    public ActivedItemPrefabLoader Eye;
    public ActivedItemPrefabLoader Shoes;
    public ActivedItemPrefabLoader Dress;
    public ActivedItemPrefabLoader currentLoader;

    public UILabel ClothNameLabel;
    public UILabel ClothCoinsLabel;
    public UIButton BuyClothButton;

    public GameObject IfUseElement;
    public GameObject UnlockElement;
    public GameObject LockedUI;
    public GameObject DeepBackground_SelectorUI;

    /// <summary>
    /// Item type ids, one per category. Position i picks the loader for RunTimeLoaders[i], and so
    /// for Btns[i].
    /// </summary>
    public string[] TypeIds = new string[] { };
    //解锁服装的比率
    int UnlockRatio = 3;
    List<ActivedItemPrefabLoader> loaders = new List<ActivedItemPrefabLoader>();
    public List<UIButton> Btns = new List<UIButton>();
    /// <summary>
    /// Maps each button to its loader. Start fills it only when the loader and button counts are
    /// equal.
    /// </summary>
    Dictionary<UIButton, ActivedItemPrefabLoader> Dic = new Dictionary<UIButton, ActivedItemPrefabLoader>();

    void Start()
    {
        if (TypeIds != null)
        {
            // Loaders are searched among all children of the GLAniController object. For each type
            // id the first loader with a matching ItemTypeId is used, and an id with no match
            // leaves a null entry.
            AllRunTimeLoaders = FindObjectOfType<GLAniController>().gameObject.GetComponentsInChildren<ActivedItemPrefabLoader>();
            RunTimeLoaders = new ActivedItemPrefabLoader[TypeIds.Length];

            for (int i = 0; i < TypeIds.Length; i++)
            {
                foreach (var item in AllRunTimeLoaders)
                {
                    if (item.ItemTypeId == TypeIds[i])
                    {
                        RunTimeLoaders[i] = item;
                        break;
                    }
                }
            }
        }

        loaders = new List<ActivedItemPrefabLoader>(RunTimeLoaders);

        // Buttons pair with loaders by position, so Btns must be in the same order as TypeIds.
        // With unequal counts no pair is added.
        if (loaders.Count == Btns.Count)
        {
            for (int i = 0; i < loaders.Count; i++)
            {
                Dic.Add(Btns[i], loaders[i]);
            }
        }

        if (DeepBackground_SelectorUI == null)
        {
            DeepBackground_SelectorUI = GameObject.Find("DeepBackground");
        }

        for (int i = 0; i < Btns.Count; i++)
        {
            // The listener is added when missing, and its onClick is then assigned, replacing any
            // earlier handler.
            UIEventListener listener = Btns[i].GetComponent<UIEventListener>();
            if (listener == null)
            {
                listener = Btns[i].gameObject.AddComponent<UIEventListener>();
            }

            UIEventListener.Get(Btns[i].gameObject).onClick = ClickButton;
        }

        // The first LoadAll shows every loader's active item, with the selector background hidden
        // and no button highlighted.
        LoadAll();
    }

    void Update()
    {
        UISprite StatusSprite = IfUseElement.transform.Find("StatusSprite_Thumb").GetComponent<UISprite>();
        // Only the thumb sprite follows the slider here, and its position is left to the slider.
        if (IfUseElement.GetComponent<UISlider>().value <= 0.5)
        {
            StatusSprite.spriteName = "Cancel-Cloakroom";
        }
        else
        {
            StatusSprite.spriteName = "Confirm-Cloakroom";
        }
    }

    public void ClickButton(GameObject btnGameObject)
    {
        ActivedItemPrefabLoader loader = Dic[btnGameObject.GetComponent<UIButton>()];


        // Clicking the category that is already current steps to its next item instead of
        // reloading it.
        if (loader == currentLoader)
        {
            CLick_Right();
        }
        else
        {
            ChangeCurrentLoader(loader);
        }
    }

    void ChangeCurrentLoader(ActivedItemPrefabLoader loader)
    {
        // A null loader comes from a type id with no matching loader, and the click is then
        // ignored.
        if (loader == null)
        {
            return;
        }

        print("change loader to " + loader);
        DeepBackground_SelectorUI.SetActive(true);

        loader.LoadActived();
        currentLoader = loader;

        ChangeItemOfCurrentLoader(0);
    }

    public void Click_LockBuy()
    {
        // Lock-buy has no level check and costs UnlockCoins times UnlockRatio. It also hides the
        // LockedUI panel that OnNotEnoughLevels opened.
        if (DALPetExp.GetCoinCount() < currentLoader.LoadedItem.UnlockCoins * UnlockRatio)
        {
            OnNotEnoughConis();
            return;
        }

        UnlockElement.SetActive(false);
        LockedUI.SetActive(false);

        if (currentLoader.LoadedItem.Buy() == null)
        {
            print("No " + currentLoader.LoadedItem + "Buy Event");
        }

        Debug.Log("Buy" + currentLoader.LoadedItem);
        DALPetExp.SubCoin(currentLoader.LoadedItem.UnlockCoins * UnlockRatio);
        currentLoader.LoadedItem.Active();
        // Activating a top or pants also activates the first item of the T_dress type. The same
        // rule runs in Click_Buy and Click_Active.
        if (currentLoader.ItemTypeId == "T_top" || currentLoader.ItemTypeId == "T_pants")
        {
            DALItemType.GetObjById("T_dress").GetItemList()[0].Active();
        }
        ChangeClothEffect.IsChanged = true;
        FindObjectOfType<ChangeClothEffect>().PlayNow();
        ChangeItemOfCurrentLoader(0);

    }

    // 点击Buy按钮处理
    public void Click_Buy()
    {
        // 扣币的时候服装没有解锁
        if (DALPetExp.GetCoinCount() < currentLoader.LoadedItem.UnlockCoins)
        {
            OnNotEnoughConis();
            return;
        }

        //扣币的时候等级不符合
        if (DALPetExp.GetCurrentLevel() < currentLoader.LoadedItem.UnlockLevel)
        {
            // Unlike the coin check, a level shortfall opens LockedUI, which offers the lock-buy
            // price.
            OnNotEnoughLevels();
            return;
        }


        UnlockElement.SetActive(false);
        if (currentLoader.LoadedItem.Buy() == null)
        {
            print("No " + currentLoader.LoadedItem + "Buy Event");
        }

        Debug.Log("Buy" + currentLoader.LoadedItem);
        DALPetExp.SubCoin(currentLoader.LoadedItem.UnlockCoins);
        currentLoader.LoadedItem.Active();
        if (currentLoader.ItemTypeId == "T_top" || currentLoader.ItemTypeId == "T_pants")
        {
            DALItemType.GetObjById("T_dress").GetItemList()[0].Active();
        }
        ChangeClothEffect.IsChanged = true;
        FindObjectOfType<ChangeClothEffect>().PlayNow();
        print(ChangeClothEffect.IsChanged + "change");
        ChangeItemOfCurrentLoader(0);


    }

    // 服装解锁货币不够
    void OnNotEnoughConis()
    {
        print("not engouth coins to buy " + currentLoader.LoadedItem);
    }

    //解锁服装等级不够
    void OnNotEnoughLevels()
    {
        print("not engouth level to buy " + currentLoader.LoadedItem);
        // The panel shows the required level and the lock-buy price, which matches what
        // Click_LockBuy charges: UnlockCoins 200 gives 600.
        LockedUI.SetActive(true);
        LockedUI.transform.Find("1-Sprite-greenBG/2-Sprite-transparentBG/UnlockLevelInfor_Label").GetComponent<UILabel>().text = LocalizationManager.GetTermTranslation("UnlockLevel") + " " + currentLoader.LoadedItem.UnlockLevel;
        LockedUI.transform.Find("1-Sprite-greenBG/BuyLocked_Button/UpgradeNumber_Label").GetComponent<UILabel>().text = (currentLoader.LoadedItem.UnlockCoins * UnlockRatio).ToString();
    }


    public void Click_Active()
    {
        Debug.Log("Click_Active");
        UISlider slider = IfUseElement.GetComponent<UISlider>();

        if (currentLoader.LoadedItem == null)
        {
            currentLoader.LoadActived();
        }

        // Below 0.5 the item is unused, so the click activates it. Otherwise the item is
        // deactivated and every loader reloads through LoadAll.
        if (slider.value <= 0.5)
        {
            currentLoader.LoadedItem.Active();
            
            if (currentLoader.ItemTypeId == "T_top" || currentLoader.ItemTypeId == "T_pants")
            {
                DALItemType.GetObjById("T_dress").GetItemList()[0].Active();
            }
            Debug.Log("Slider active");
            slider.value = 0.75f;
            
            ChangeClothEffect.IsChanged = true;
            FindObjectOfType<ChangeClothEffect>().PlayNow();
        }
        else
        {
            currentLoader.LoadedItem.UnActive();
            LoadAll();
            Debug.Log("Slider Unactive");
            slider.value = 0.25f;
        }

        // The final slider value comes from IsActive, so it shows the item state after the branch
        // above rather than only which branch ran.
        if (currentLoader.LoadedItem.IsActive())
        {
            IfUseElement.GetComponent<UISlider>().value = 0.75f;
        }
        else
        {
            IfUseElement.GetComponent<UISlider>().value = 0.25f;
        }
    }

    void ChangeItemOfCurrentLoader(int dir = 0)
    {
        DeepBackground_SelectorUI.SetActive(true);

        if (currentLoader.LoadedItem == null)
        {
            currentLoader.LoadActived();
        }

        List<DALPetItem> itemlist = currentLoader.LoadedItem.GetItemType().GetItemList();


        int i = 0;
        // Linear search for the loaded id in its type's list, and i ends at that item's position.
        foreach (var item in itemlist)
        {
            if (item.ItemId == currentLoader.LoadedItemId)
            {
                break;
            }
            i++;
        }

        // A hidden item is never shown, so opening on one shows the next visible item instead;
        // a step left or right already skips it.
        if (itemlist[i].IsHiddenItem() && itemlist.Count != 0 && dir == 0)
        {
            i = DALPetItem.FindNextIndex(itemlist, i, 1, false);
        }

        // The current category's button gets the dark sprite in all four button states, and every
        // other mapped button gets the shallow one.
        if (Dic.ContainsValue(currentLoader))
        {
            foreach (KeyValuePair<UIButton, ActivedItemPrefabLoader> dictionary in Dic)
            {
                if (dictionary.Value == currentLoader)
                {
                    dictionary.Key.GetComponent<UISprite>().spriteName = "Dark button-Saloon";
                    UIButton uiButton = dictionary.Key.GetComponent<UIButton>();
                    uiButton.normalSprite = "Dark button-Saloon";
                    uiButton.hoverSprite = "Dark button-Saloon";
                    uiButton.pressedSprite = "Dark button-Saloon";
                    uiButton.disabledSprite = "Dark button-Saloon";
                }
                else
                {
                    dictionary.Key.GetComponent<UISprite>().spriteName = "ShallowButton-Cloakroom";
                    UIButton uiButton = dictionary.Key.GetComponent<UIButton>();
                    uiButton.normalSprite = "ShallowButton-Cloakroom";
                    uiButton.hoverSprite = "ShallowButton-Cloakroom";
                    uiButton.pressedSprite = "ShallowButton-Cloakroom";
                    uiButton.disabledSprite = "ShallowButton-Cloakroom";
                }
            }
        }

        // All loaders unload before any reload, so the preview is rebuilt from scratch on every
        // step.
        foreach (ActivedItemPrefabLoader loader in loaders)
        {
            if (loader != null)
            {
                loader.Unload();
            }
        }

        // For a top or pants category, the Dress loader falls back to its default item before the
        // others reload.
        if (currentLoader.ItemTypeId == "T_top" || currentLoader.ItemTypeId == "T_pants")
        {
            Dress.LoadDefault();
        }

        foreach (ActivedItemPrefabLoader loader in loaders)
        {
            // Loaders with the current category's type id are skipped here. The current loader is
            // filled afterwards by LoadByItem with the chosen item.
            if (loader != null && loader.GetItemTypeId() != currentLoader.GetItemTypeId())
            {
                loader.Load();
            }
        }

        // The callers pass dir as -1, 0 or 1, and the resulting index picks the item to show.
        int index = DALPetItem.FindNextIndex(itemlist, i, dir, false);

        DALPetItem itemtodisplay = itemlist[index];

        currentLoader.LoadByItem(itemtodisplay);

        DALPetItem currentItem = currentLoader.LoadedItem;
        ClothNameLabel.text = LocalizationManager.GetTermTranslation(currentItem.ItemId);
        // n0 adds group separators without decimals, so 1500 shows as 1,500 under English
        // cultures.
        ClothCoinsLabel.text = currentItem.UnlockCoins.ToString("n0");

        // An unbought item shows the buy button and hides the use slider. The lock label appears
        // only when the player's level is below UnlockLevel, and it shows the Locked term and that
        // level.
        if (!currentItem.IsBought())
        {
            BuyClothButton.gameObject.SetActive(true);
            IfUseElement.SetActive(false);
            if (currentItem.UnlockLevel > DALPetExp.GetCurrentLevel())
            {
                UnlockElement.SetActive(true);
                UnlockElement.transform.Find("Unlock_Label").GetComponent<UILabel>().text = LocalizationManager.GetTermTranslation("Locked") + " " + currentLoader.LoadedItem.UnlockLevel;

            }
            else
            {
                UnlockElement.SetActive(false);
            }
        }
        else if (currentItem.IsBought())
        {
            BuyClothButton.gameObject.SetActive(false);
            IfUseElement.SetActive(true);
            UnlockElement.SetActive(false);
        }

        if (currentItem.IsActive())
        {
            IfUseElement.GetComponent<UISlider>().value = 0.75f;
        }
        else
        {
            IfUseElement.GetComponent<UISlider>().value = 0.25f;
        }

    }

    void LoadAll()
    {
        // LoadAll gives the neutral view: the selector background is hidden, every loader is
        // reloaded with unload first, and every button gets the shallow sprite.
        DeepBackground_SelectorUI.SetActive(false);

        foreach (ActivedItemPrefabLoader loader in loaders)
        {
            if (loader != null)
            {
                loader.Unload();
            }
        }

        foreach (ActivedItemPrefabLoader loader in loaders)
        {
            if (loader != null)
            {
                loader.Load();
            }
        }

        foreach (KeyValuePair<UIButton, ActivedItemPrefabLoader> dictionary in Dic)
        {
            // Only spriteName is reset, so the button's normal, hover, pressed and disabled
            // sprites keep whatever the last refresh set.
            dictionary.Key.GetComponent<UISprite>().spriteName = "ShallowButton-Cloakroom";
        }
    }

    // 按了右箭头或者滑了右方的效果
    public void CLick_Right()
    {
        ChangeItemOfCurrentLoader(1);
    }

    //按了左箭头或者滑了左方的效果
    public void CLick_Left()
    {
        ChangeItemOfCurrentLoader(-1);
    }


}
