/*
 * Drives a single-category wardrobe screen. On start it waits briefly, makes the Top loader
 * current and shows the item that loader has active. Left and right clicks step through that item
 * type's list, loading each item into both the loader and the shared GLAniController and rewriting
 * the name, price, buy button, lock label and in-use slider. Buy, lock-buy and the use toggle all
 * act on currentLoader.LoadedItem. A slider value of 0.75 means the item is active and 0.25 means
 * it is not, with 0.5 as the cut-off.
 */
using System.Collections;
using DAL;
using I2.Loc;
using UnityEngine;

public class ChangeClothUI : MonoBehaviour
{
    public ActivedItemPrefabLoader Top;
    public ActivedItemPrefabLoader currentLoader;
    private GLAniController _anictl;

    public UILabel ClothNameLabel;
    public UILabel ClothCoinsLabel;
    public UIButton BuyClothButton;

    public GameObject IfUseElement;
    public GameObject UnlockElement;
    public GameObject DeepBackground_SelectorUI;

    /// <summary>
    /// Multiplier on UnlockCoins for buying past the level requirement, so an item with UnlockCoins
    /// 200 costs 600 that way.
    /// </summary>
    private int UnlockRatio = 3;


    void Start()
    {
        // Uses the SystemLanguage enum name, such as English, as the language for term lookups.
        Localization.language = Application.systemLanguage.ToString();
        if (DeepBackground_SelectorUI == null)
        {
            DeepBackground_SelectorUI = GameObject.Find("DeepBackground");
        }

        _anictl = FindObjectOfType<GLAniController>();

        LoadAll();
        // Top becomes current only after the coroutine's 0.02 second wait, so until then
        // currentLoader keeps its inspector value.
        StartCoroutine(ClickTop());
    }

    Vector3 snap_pos = Vector3.zero;
    void Update()
    {
        // Runs every frame, so the thumb sprite and its x position (-20 or +20) follow the slider
        // value one frame after any change, whether from code or input.
        UISprite StatusSprite = IfUseElement.transform.Find("StatusSprite_Thumb").GetComponent<UISprite>();
        if(IfUseElement.GetComponent<UISlider>().value <= 0.5)
        {
            StatusSprite.spriteName = "Cancel-Cloakroom";
            snap_pos.Set(-20f, 0, 0);
            StatusSprite.transform.localPosition = snap_pos;
        }
        else
        {
            StatusSprite.spriteName = "Confirm-Cloakroom";
            snap_pos.Set(20f, 0, 0);
            StatusSprite.transform.localPosition = snap_pos;
        }
    }

    IEnumerator ClickTop()
    {
        yield return new WaitForSeconds(0.02f);
        ChangeCurrentLoader(Top);
    }

    void ChangeCurrentLoader(ActivedItemPrefabLoader loader)
    {
        print("change loader to " + loader);
        DeepBackground_SelectorUI.SetActive(true);

        loader.LoadActived();
        currentLoader = loader;

        ChangeItemOfCurrentLoader(0);
    }

    //开锁服装按钮的点击方法
    public void Click_LockBuy()
    {
        // Lock-buy skips the level check and charges three times the normal price. The coin check
        // comes before any state change, so a failed check only logs.
        if (DALPetExp.GetCoinCount() < currentLoader.LoadedItem.UnlockCoins * UnlockRatio)
        {
            OnNotEnoughConis();
            return;
        }

        UnlockElement.SetActive(false);
        // A null result from Buy is only logged, and the purchase still goes on to charge coins
        // and activate the item.
        if (currentLoader.LoadedItem.Buy() == null)
        {
            print("No " + currentLoader.LoadedItem + "Buy Event");
        }

        Debug.Log("Buy" + currentLoader.LoadedItem);
        //购买衣服增加木头人容貌
        DALPetStatus.GetStatusObj_Beauty().AddValue(50);

        DALPetExp.SubCoin(currentLoader.LoadedItem.UnlockCoins * UnlockRatio);
        //Buy的时候就Active

        currentLoader.LoadedItem.Active();
        ChangeClothEffect.IsChanged = true;
        FindObjectOfType<ChangeClothEffect>().PlayNow();
        // A refresh with direction 0 redraws the panel for the now-bought item.
        ChangeItemOfCurrentLoader(0);

    }

    public void Click_Buy()
    {
        // Coins are checked before level, so a player short on both only gets the coin message. On
        // success, beauty rises by 100, twice the lock-buy bonus.
        if (DALPetExp.GetCoinCount() < currentLoader.LoadedItem.UnlockCoins)
        {
            OnNotEnoughConis();
            return;
        }

        if (DALPetExp.GetCurrentLevel() < currentLoader.LoadedItem.UnlockLevel)
        {
            OnNotEnoughLevels();
        }
        else
        {
            UnlockElement.SetActive(false);
            if (currentLoader.LoadedItem.Buy() == null)
            {
                print("No " + currentLoader.LoadedItem + "Buy Event");
            }

            Debug.Log("Buy" + currentLoader.LoadedItem);
            DALPetExp.SubCoin(currentLoader.LoadedItem.UnlockCoins);
            //Buy的时候就Active
            currentLoader.LoadedItem.Active();
            ChangeClothEffect.IsChanged = true;
            FindObjectOfType<ChangeClothEffect>().PlayNow();
            print(ChangeClothEffect.IsChanged + "change");

            DALPetStatus.GetStatusObj_Beauty().AddValue(100);
            ChangeItemOfCurrentLoader(0);
        }

    }

    void OnNotEnoughConis()
    {
        print("not engouth coins to buy " + currentLoader.LoadedItem);
    }

    void OnNotEnoughLevels()
    {
        print("not engouth level to buy " + currentLoader.LoadedItem);
    }

    public void Click_Active()
    {
        Debug.Log("Click_Active");
        UISlider slider = IfUseElement.GetComponent<UISlider>();
        IfUseElement.GetComponent<UISlider>().enabled = true;
        if (currentLoader.LoadedItem == null)
        {
            currentLoader.LoadActived();
        }

        // Below the 0.5 cut-off the item is unused, so the click activates it and adds 50 beauty.
        // Otherwise it deactivates the item and moves the slider to 0.25.
        if (slider.value <= 0.5)
        {
            DALPetStatus.GetStatusObj_Beauty().AddValue(50);
            currentLoader.LoadedItem.Active();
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
        IfUseElement.GetComponent<UISlider>().enabled = false;
    }

    void ChangeItemOfCurrentLoader(int dir = 0)
    {
        DeepBackground_SelectorUI.SetActive(true);  

        FindObjectOfType<ChangeClothEffect>().PlayChangeStar();

        if (currentLoader.LoadedItem == null)
        {
            currentLoader.LoadActived();
        }

        // Searches the whole list of the loaded item's type for the loaded id, and i ends at that
        // item's position.
        var list = currentLoader.LoadedItem.GetItemType().GetItemList();


        int i = 0;
        foreach (var item in list)
        {
            if (item.ItemId == currentLoader.LoadedItemId)
            {
                break;
            }
            i++;
        }

        // On a plain refresh a hidden item is not shown, and the index moves forward to the next
        // item FindNextIndex accepts.
        if (list[i].IsHiddenItem() && dir == 0)
        {
            i = DALPetItem.FindNextIndex(list, i, 1, false);
        }

        int index = DALPetItem.FindNextIndex(list, i, dir, false);

        DALPetItem itemtodisplay = list[index];

        currentLoader.LoadByItem(itemtodisplay);
        _anictl.LoadByItem(itemtodisplay);


        DALPetItem currentItem = currentLoader.LoadedItem;
        ClothNameLabel.text = LocalizationManager.GetTermTranslation(currentItem.ItemId);
        // n0 formats with group separators and no decimals, so 1500 shows as 1,500 under English
        // cultures.
        ClothCoinsLabel.text = currentItem.UnlockCoins.ToString("n0");

        // An unbought item shows the buy button and hides the use slider. The lock label appears
        // only when the player's level is below UnlockLevel; for example, level 3 against
        // UnlockLevel 5 shows the Locked term followed by 5.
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
    }

    public void CLick_Right()
    {
        ChangeItemOfCurrentLoader(1);
    }

    public void CLick_Left()
    {
        ChangeItemOfCurrentLoader(-1);
    }
}
