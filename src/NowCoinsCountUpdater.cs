/*
 * Shows the coin balance from DALPetExp in this object's UILabel with group separators, and each
 * frame eases the shown number toward the stored balance instead of jumping to it.
 */
using UnityEngine;

using DAL;

public class NowCoinsCountUpdater : MonoBehaviour
{

    private UILabel uiLabelForCoins = null;

    public float NowCoinsCount = 0;
    public int CurrentShowCoinsCount = 0;
    public int TargetCoinsCount = 0;

    // Use this for initialization
    void Start()
    {
        DALPetExp.Load();
        NowCoinsCount = DALPetExp.GetCoinCount();

        uiLabelForCoins = this.GetComponent<UILabel>();

        if (uiLabelForCoins != null)
        {
            uiLabelForCoins.text = DALPetExp.GetCoinCount().ToString("n0");
        }
    }

    void Update()
    {
        TargetCoinsCount = DALPetExp.GetCoinCount();
        if (TargetCoinsCount != CurrentShowCoinsCount)
        {
            // Each frame closes 20% of the remaining gap, so shown 100 with target 200 goes 120,
            // 136, 149. Updates stop once the rounded value equals the target.
            NowCoinsCount = Mathf.Lerp(NowCoinsCount, TargetCoinsCount, 0.2f);

            CurrentShowCoinsCount = Mathf.RoundToInt(NowCoinsCount);

            uiLabelForCoins.text = CurrentShowCoinsCount.ToString("n0");
        }
    }
}
