/*
 * Adds the typed coin amount to the pet's coins, then hides the input field.
 */
using UnityEngine;
using DAL;
public class InputMoneyTest : MonoBehaviour {

    public UIInput UIMoneyInput;
    // Use this for initialization
    void Start()
    {

	}
    public void InputMoney()
    {
        // Non-numeric text makes int.Parse throw. For example, a balance of 9990 accepts 9 but
        // rejects 10, because 10000 exceeds 9999.
        if (int.Parse(UIMoneyInput.value) >= 0 && int.Parse(UIMoneyInput.value) + DALPetExp.GetCoinCount() <= 9999)
        {
            DALPetExp.AddCoin(int.Parse(UIMoneyInput.value));
        }
        UIMoneyInput.gameObject.SetActive(false);
	}
}
