/*
 * Level-up reward screen. It shows the current level and the coin gift of the matching level-up
 * event, and credits those coins once per level-up. It also offers a share message with a store
 * link.
 */
using UnityEngine;
using DAL;

public class LevelUpRewards_UIController : MonoBehaviour
{

    public UILabel L_Level;
    public UILabel L_GiveCoins;
    public UILabel L_UnlockFoodStore;
    public GameObject UnlockItem;


    string shareLink = "https://play.google.com/store/apps/details?id=com.example.talkinggame";
    // Use this for initialization
    void Start()
    {
        int currentLevel = DALPetExp.GetCurrentLevel();
        L_Level.text = currentLevel.ToString();
        
        // The reward event is looked up by the previous level, so reaching level 5 reads
        // E_UpLevel(4).
        DALEvent levelUpEvent = DALEvent.E_UpLevel(currentLevel-1);
        if ( levelUpEvent != null )
        {
            L_GiveCoins.text = "+" + levelUpEvent.GiveCoins.ToString("n0");
            // The flag is cleared before the coins are added, so reopening the screen shows the
            // gift without paying it again.
            if (UplevelController.NewLevelUp)
            {
                UplevelController.NewLevelUp = false;
                DALPetExp.AddCoin(levelUpEvent.GiveCoins);
            }
        }
        else
        {
            Debug.Log("Error: No level Up event");
        }

    }

    public void ButtonShare()
    {
        Share();
    }

    void Share()
    {
        UM_ShareUtility.ShareMedia("Share to Friends", "I found a Cool talking Game,the link is "+ shareLink +" ,I Wish play with you.Come join me!");
    }
}
