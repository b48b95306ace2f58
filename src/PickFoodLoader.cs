/*
 * Fills one food shop entry from the item with id _FoodItemId: its sprite, coin price and hunger
 * gain. On Buy it checks the coin balance, spawns a BuyOne effect, records the purchase and
 * subtracts the price. Start and Buy each reload DALPetExp and look the item up again, and a
 * missing item only logs and stops.
 */
using UnityEngine;
using DAL;

public class PickFoodLoader : MonoBehaviour
{
    public GameObject BuyOne;
    public UILabel _UILabel_CostCoins;
    public UILabel _UILabel_AddEatingDegree;
    public UISprite _UISprite_Food;
    public string _FoodItemId = string.Empty;

    public string _UILabel_CostCoins_Str = "Sprite - CostCoinsNumber/Label - CostCoinsNumber";
    public string _UILabel_AddEatingDegree_Str = "Sprite - AddEatingDegree/Label - AddEatingDegree";
    public string _StatusId_Hunger = "S_hunger";

    public int _UpdateFrameCount = 10;
    void Start()
    {
        DALPetExp.Load();

        var item = DALPetItem.GetObjById(_FoodItemId);
        if (item == null)
        {
            GLConsole.Log("PickFoodLoader:Start:Not Foud Item Id : " + _FoodItemId);
            return;
        }

        _UISprite_Food.spriteName = item.GetResourceId();

        // An unassigned label is found by path under the parent transform. If the path is missing,
        // the field stays null.
        if(_UILabel_CostCoins == null)
        {
            var p = transform.parent.Find(_UILabel_CostCoins_Str);
            if (p != null)
                _UILabel_CostCoins = p.GetComponent<UILabel>();
        }

        _UILabel_CostCoins.text = item.UnlockCoins.ToString();

        if (_UILabel_AddEatingDegree == null)
        {
            var p = transform.parent.Find(_UILabel_AddEatingDegree_Str);
            if (p != null)
                _UILabel_AddEatingDegree = p.GetComponent<UILabel>();
        }

        //"E_eat_1":{"PetItem":["" , "F1"],"PetEvent":["E_eat",""],"Action":[500, 500]}
        double _temp = 0;
        var petEvent = DALEvent.E_EatItem(_FoodItemId);
        if (petEvent != null)
        {
            try
            {
                _temp = petEvent.StatusEffectDict[_StatusId_Hunger];
            }
            catch
            {
                //預防叫錯狀態名稱 沒有狀態成效
            }
        }

        // Sign and magnitude are formatted separately: 5 gives "+5%", -3 gives "-3%", and 0 gives
        // "+0%". A missing event or status also leaves 0.
        _UILabel_AddEatingDegree.text = (_temp >= 0 ? "+" : "-") + System.Math.Abs(_temp).ToString() + "%";

        if(BuyOne == null)
        {
            // This is loaded from a Resources folder by name. Buy instantiates it, so it must
            // resolve to a GameObject.
            BuyOne = (GameObject)Resources.Load("BuyOne");
        }
    }

    public void Buy()
    {
        DALPetExp.Load();

        var item = DALPetItem.GetObjById(_FoodItemId);
        if(item == null)
        {
            GLConsole.Log("PickFoodLoader:Buy:Not Foud Item Id : " + _FoodItemId);
            return;
        }

        // The price is UnlockCoins, the same value shown on the cost label. A balance equal to the
        // price is enough to buy.
        if(DALPetExp.GetCoinCount() < item.UnlockCoins)
        {
            OnNotEnoughConis();
            return;
        }

        GameObject go = Instantiate(BuyOne);
        go.transform.parent = transform;
        // The effect is parented to this entry and placed 290 units above its origin at unit
        // scale.
        go.transform.localPosition = new Vector3(0,290,0);
        go.transform.localScale = new Vector3(1,1,1);

        item.Buy();
        
        //轉換場景有時間問題 會重新load 放在這為解決問題
        Debug.Log("Buy");
        print(DALPetExp.GetCoinCount());
        DALPetExp.SubCoin(item.UnlockCoins);
        print(DALPetExp.GetCoinCount());

        OnBought();
    }

    void OnNotEnoughConis()
    {
        print("not engouth coins to buy "+_FoodItemId);
    }

    void OnBought()
    {
        print("bought " + _FoodItemId);
    }
}
