/*
 * Plays the furniture-change reaction once on Start when the static IsChanged flag is set and the
 * pet is awake, then clears the flag; while the pet sleeps the flag is kept for a later Start.
 */
using UnityEngine;

public class ChangeFurnitureEffect : MonoBehaviour {

	
	public static bool IsChanged = false;
    public string[] AnimationClipNames = new string[] { "default-changefurniture_001" };
    public string[] SoundClipNames = new string[] { "c/default-changefurniture_001" };
    
    void Play()
    {
        if (!IsChanged || DAL.DALPetInfo.IsSleeping())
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
        if (DAL.DALPetInfo.IsSleeping())
        {
            return;
        }

        FindObjectOfType<GLAniController>().MStartInteractiveAnimation(AnimationClipNames, SoundClipNames, false);
    }
}
