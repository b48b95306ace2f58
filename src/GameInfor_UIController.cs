/*
 * Fills the info screen with the pet's name, level and EXP accelerator from the DAL. SetName saves
 * the name typed in the input and refreshes both name labels. OpenURL opens a fixed web page.
 */
using UnityEngine;
using DAL;

public class GameInfor_UIController : MonoBehaviour {

    public UILabel L_Level;
    public UILabel L_Acc1;
    public UILabel L_Acc2;
    public UILabel L_NameShow;
    public UILabel L_NameShow1;
    public UIInput I_NameInput;
    void Start()
    {
        L_NameShow.text = DALPetInfo.GetPetName();
        L_NameShow1.text = DALPetInfo.GetPetName();
        L_Level.text = DALPetExp.GetCurrentLevel().ToString();
        
        // The chained assignment gives both labels the same accelerator text.
        L_Acc2.text = L_Acc1.text = DALPetExp.GetEXPAccelerator().ToString();
        L_Acc1.text = L_Acc2.text;

    }
    public void SetName()
    {
        // The labels are refilled from the DAL after saving, so they show whatever name was
        // actually stored.
        DALPetInfo.SetPetName(I_NameInput.value);
        L_NameShow.text = DALPetInfo.GetPetName();
        L_NameShow1.text = DALPetInfo.GetPetName();
    }

    public void OpenURL()
    {
        string url = "http://www.gameportal.example/portal.php?mod=view&aid=91";
        Application.OpenURL(url);
    }

}
