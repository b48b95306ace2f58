using UnityEngine;
using DAL;

/// <summary>
/// Shows the dim mask while the pet sleeps.
/// </summary>
public class SleepingMask : MonoBehaviour
{
    #region gameobject
    public GameObject Mask;
    #endregion
    #region data varible
    public bool isSleeping;
    #endregion
    #region ThreadFun

    // Use this for initialization
    void Start()
    {
        if (Mask == null)
        {
            Mask = transform.Find("SleepingMask - Control - Simple Button").gameObject;
        }

        // The mask state is set once at start so it is correct even if the sleep state never
        // changes afterwards.
        Mask.SetActive(DALPetInfo.IsSleeping());
        isSleeping = DALPetInfo.IsSleeping();
    }

    // Update is called once per frame
    void Update()
    {
        //if SleepStatus sleep the mask can sleep
        if(isSleeping != DALPetInfo.IsSleeping())
        { 
            // The mask is toggled only on a change of sleep state, so anything else that hides or
            // shows it stays as it is until the next change.
            Mask.SetActive(DALPetInfo.IsSleeping());
        }
        isSleeping = DALPetInfo.IsSleeping();
    }

    #endregion
}
