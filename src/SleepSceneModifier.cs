/*
 * Shows the pet's sleep state in the current scene: in the bedroom scene it plays or stops a sleep
 * particle effect, and elsewhere it moves the character out of view and plays a different effect.
 * Start applies the state once, and Update polls DALPetInfo every 50 frames and reacts only when
 * the state has changed since the last poll.
 */
using UnityEngine;
using System.Collections;
using DAL;

public class SleepSceneModifier : MonoBehaviour {

    public GameObject Charerater;
    public bool IsBedRoomScene = false;
    public bool IsSleeping = false;
    public ParticleSystem ZZForSleepScene;
    public ParticleSystem ZZForOtherScene;

    void Start() {
        if (Charerater == null)
            Charerater = GameObject.FindObjectOfType<GLAniController>().gameObject;

        if (ZZForSleepScene == null) {            
            ZZForSleepScene = transform.Find("ZZForSleepScene").GetComponent<ParticleSystem>();
        }
        if (ZZForOtherScene == null) {            
            ZZForOtherScene = transform.Find("ZZForOtherScene").GetComponent<ParticleSystem>();
        }
        IsSleeping = DALPetInfo.IsSleeping();
        if (IsSleeping) {
            if (!IsBedRoomScene) {
                print("is sleeping , hide " + Charerater);
                // Moving the character to (200, -5, 200) takes it out of view instead of disabling
                // it; WakeUpInOtherScene moves it back.
                Charerater.transform.position = new Vector3(200, -5, 200);

                ZZForOtherScene.Play();
            }
            else {
                ZZForSleepScene.Play();            
            }
        }
    }

    void Update() {
        // Polling only every 50th frame means a change in sleep state can show up to 49 frames
        // late.
        if (Time.frameCount % 50 == 0) {
            if (IsSleeping != DALPetInfo.IsSleeping()) {
                IsSleeping = DALPetInfo.IsSleeping();
                if (IsBedRoomScene) {
                    if (IsSleeping) {
                        ZZForSleepScene.Play();
                    } else {
                        ZZForSleepScene.Stop();
                        ZZForSleepScene.Clear();
                        ZZForOtherScene.Stop();
                        ZZForOtherScene.Clear();
                    }
                } else {
                    if (IsSleeping) {
                        Charerater.transform.position = new Vector3(200, -5, 200);
                        ZZForOtherScene.Play();
                    } else {
                        ZZForOtherScene.Stop();
                        ZZForOtherScene.Clear();

                        // The character comes back only after a two-second delay, while the
                        // particles are stopped and cleared at once.
                        StartCoroutine(WakeUpInOtherScene());

                        ZZForSleepScene.Stop();
                        ZZForSleepScene.Clear();
                    }
                }
            }
        }
    }

    IEnumerator WakeUpInOtherScene() {
        yield return new WaitForSeconds(2f);
        // Puts the character at the world origin, not at the position it had before it was hidden.
        Charerater.transform.position = new Vector3(0, 0, 0);
        yield return null;
    }
}
