/*
 * Holds shared static state for the mini-games and drives a character's animator. LittleGameData
 * keeps per-game ad counters and a start time that LittleGameController resets.
 * GirlAnimationControl fires the Win or Miss triggers on request. Each frame it also fires the
 * Idle trigger once the current base-layer state has played through.
 */
using System.IO.Compression;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DAL;

public class LittleGameData
{
    public static int Game_Car_Ads_Num;
    public static int Game_BreakOut_Ads_Num = 0;

    public static float Game_Start_Time;
}

public class GirlAnimationControl : MonoBehaviour
{
    public Animator gril_animator;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (IsAnimationPlaying ())
        {
            PlayIdle();
        }
    }
    public bool IsAnimationPlaying()
    {
        if (gril_animator != null)
        {
            // normalizedTime counts completed loops, so 1 or more means layer 0 finished at least
            // one full pass; with no animator this reports false and Update does nothing.
            return gril_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
        }
        return false;
    }
    public void PLayWin()
    {
        gril_animator.SetTrigger("Win");
    }
    public void PlayMiss()
    {
        gril_animator.SetTrigger("Miss");
    }
    public void PlayIdle()
    {
        gril_animator.SetTrigger("Idle");
    }
}
