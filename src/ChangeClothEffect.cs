/*
 * Plays the cloth-change reaction. On Start, if the static IsChanged flag is set and the pet is
 * awake, it starts the interactive animation and clears the flag; PlayChangeStar restarts the star
 * particles while spinning girlTran once around its y axis.
 */
using UnityEngine;
using System.Collections;
using DAL;

public class ChangeClothEffect : MonoBehaviour
{
    public static bool IsChanged = false;
    public ParticleSystem starParticle;
    public Transform girlTran;
    public string[] AnimationClipNames = new string[] { "default-changecloth_001" };
    public string[] SoundClipNames = new string[] { "c/default-changecloth_001" };


    void Play()
    {
        // While the pet sleeps the flag stays set, so a later Start still plays it.
        if (!IsChanged || DALPetInfo.IsSleeping())
        {
            return;
        }
        PlayNow();
        IsChanged = false;
    }

    void Start()
    {
        Play();
    }

    public void PlayNow()
    {
        if (DALPetInfo.IsSleeping())
        {
            return;
        }

        FindObjectOfType<GLAniController>().MStartInteractiveAnimation(AnimationClipNames, SoundClipNames, false);
    }

    public void PlayChangeStar()
    {
        // Stops an earlier spin so two coroutines never drive girlTran at once.
        StopAllCoroutines();
        starParticle.gameObject.SetActive(false);
        starParticle.gameObject.SetActive(true);
        starParticle.Play();
        StartCoroutine(HideParticle());
    }

    IEnumerator HideParticle()
    {
        girlTran.eulerAngles = Vector3.zero;
        float t = 0f;
        Quaternion rot = girlTran.localRotation;
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * 1f;
            // t grows by unscaled seconds and Lerp clamps it, so the turn lasts one real second;
            // at t = 0.5 the angle is 180.
            girlTran.localEulerAngles = Vector3.Lerp(Vector3.zero, Vector3.up * 360f, t);
            yield return 0;
        }
        girlTran.eulerAngles = Vector3.zero;
        // WaitForSeconds uses scaled time, unlike the spin above.
        yield return new WaitForSeconds(1f);

        starParticle.gameObject.SetActive(false);
    }
}
