/*
 * Drives a pet character's Animation and AudioSource. On Awake it builds the model from the active
 * "T_top" item, and on Start it loads per-scene clip and sound name lists from a JSON resource
 * that all instances share. The public M* and To* methods pick a clip for a situation. Most of
 * them first defer to the sofa, sleeping or moving state read from DALPetInfo, then go through
 * PlayRandom and PlayAnimation, which record the last requested clip in m_currentAniClip.
 * GLIptController polls IsAnimationPlaying, IsSoundPlaying and IsInteractiveAnimationPlaying to
 * decide when to start the next clip or the microphone.
 */
using DAL;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animation))]
public class GLAniController : MonoBehaviour
{
    /// <summary>
    /// Maps scene name to clip lists. ReInit fills it and ReLoadData reads it; because it is
    /// static, every instance shares it.
    /// </summary>
    private static Dictionary<string, AniCtLJSON> s_dict = new Dictionary<string, AniCtLJSON>();
    /// <summary>
    /// Set before the JSON is parsed, so Init loads the file once per run unless ReInit is called
    /// directly.
    /// </summary>
    private static bool s_inited = false;
    /// <summary>
    /// Marks the current clip as interactive. IsInteractiveAnimationPlaying reports it only while
    /// the Animation is still playing.
    /// </summary>
    public bool _IsPlaInteractiveAnimation;
    public string[] _IdleAniNames = new string[0];
    public string[] _IdleSounds = new string[0];
    public string[] _IdleAniWavingNames = new string[0];
    public string[] _IdleWavingSounds = new string[0];
    public string[] _WantSleepAniNames = new string[0];
    public string[] _WantSleepSounds = new string[0];
    /// <summary>
    /// Picked once in Start from the length of _SleepIdle (2), so it is 0 or 1. The same index
    /// picks the clip in _ToSleep, _ToAwake and _SleepIdle, and it also fixes the clip PlayRandom
    /// chooses in the bedroom.
    /// </summary>
    private int _current_bedscene_tag;
    public string[] _WantEatAniNames = new string[0];
    public string[] _WantEatSounds = new string[0];
    /// <summary>
    /// Picked once in Start from the length of _WantSleepAniNames. In the five room scenes it keeps
    /// the want-sleep clip the same on every call.
    /// </summary>
    private int _current_wantsleep_tag;
    /// <summary>
    /// Picked once in Start from the length of _WantEatAniNames. In the five room scenes it keeps
    /// the want-eat clip the same on every call.
    /// </summary>
    private int _current_wanteat_tag;
    public string[] _NotHappyAniNames = new string[0];
    public string[] _NotHappySounds = new string[0];
    public string _RecordAniName = string.Empty;
    public string _SpeakAniName = string.Empty;
    /// <summary>
    /// Indexed by _current_bedscene_tag. ToAwake plays the chosen name as a clip and also as a
    /// sound with a "c/" prefix.
    /// </summary>
    private string[] _ToAwake = new string[2]
    {
        "liedown_04",
        "liedown_00"
    };
    private string[] _ToSleep = new string[2]
    {
        "liedown_05",
        "liedown_01"
    };
    private string[] _SleepIdle = new string[2]
    {
        "liedown_05",
        "liedown_01"
    };
    private string[] _MoveIdle = new string[1] { "walk_00" };
    private string[] _MoveSitSofaIdle = new string[2]
    {
        "sit_00",
        "sit_01"
    };
    private string[] _ContinueClick = new string[1]
    {
        "damage_25"
    };
    private string[] _ContinueClickSound = new string[0];
    /// <summary>
    /// Once this clip has been requested, the next PlayAnimation call plays "getup_20_p" instead of
    /// the clip asked for.
    /// </summary>
    private string[] _ContinueClick2 = new string[1]
    {
        "down_20_p"
    };
    private string[] _ContinueClickSound2 = new string[0];
    private string[] _ToEat = new string[1] { "eat_begin" };
    private string[] _ToEatSound = new string[0];
    /// <summary>
    /// Name of the last clip handed to the Animation, which may already have finished. PlayRandom
    /// uses it to avoid a repeat, and PlayAnimation checks it for the getup substitution.
    /// </summary>
    public string m_currentAniClip = string.Empty;
    private string _setDownSofa = "sitdown";
    private string _setUpSofa = "situp";
    public AnimationClip[] _RandomAniAll = new AnimationClip[0];
    public string[] _RandomAniAllSound = new string[0];
    /// <summary>
    /// Cursor into _RandomAniAll, moved one step by each MStartRandomAni call. It starts at 0, so
    /// the first forward call plays entry 1 when there are at least two clips.
    /// </summary>
    private int current_random_ani;

    private void Awake()
    {
        this.InitGameObj();
    }

    /// <summary>
    /// Finds item type "T_top" and loads the first of its items that reports active. If none is
    /// active it falls back to the first item. An empty list passes null, which LoadGameObj logs.
    /// </summary>
    private void InitGameObj()
    {
        string id = "T_top";
        DALItemType objById = DALItemType.GetObjById(id);
        if (objById == null)
        {
            GLConsole.Log("Not Found Item Type Id : " + id + " @scene:" + SceneManager.GetActiveScene().name);
        }
        else
        {
            DALPetItem activedItemByItemType = (DALPetItem)null;
            int index1 = 0;
            List<DALPetItem> itemList = objById.GetItemList();
            while (index1 < itemList.Count)
            {
                DALPetItem itemObj = itemList[index1];
                if (itemObj.IsActive())
                {
                    activedItemByItemType = itemObj;
                    break;
                }
                checked { ++index1; }
            }
            if (activedItemByItemType == null && itemList.Count > 0)
                activedItemByItemType = itemList[0];
            this.LoadByItem(activedItemByItemType);
        }
    }

    /// <summary>
    /// Same linear search as InitGameObj but without the fallback. It returns null when no item is
    /// active or the list is empty.
    /// </summary>
    public static DALPetItem GetActivedItemByItemType(DALItemType itemTypeObj)
    {
        int index = 0;
        List<DALPetItem> itemList = itemTypeObj.GetItemList();
        while (index < itemList.Count)
        {
            DALPetItem itemObj = itemList[index];
            if (itemObj.IsActive())
                return itemObj;
            checked { ++index; }
        }
        return (DALPetItem)null;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old children still exist for the rest of
    /// this frame. WairResetPosition therefore waits before calling Find.
    /// </summary>
    public void LoadByItem(DALPetItem itemObj)
    {
        foreach (UnityEngine.Component component in this.transform)
            UnityEngine.Object.Destroy((UnityEngine.Object)component.gameObject);
        this.LoadGameObj(itemObj);
    }

    private void LoadGameObj(DALPetItem itemObj)
    {
        if (itemObj == null)
        {
            GLConsole.Log("Not Found Default Item, Item Type Id : @scene:" + SceneManager.GetActiveScene().name);
        }
        else
        {
            // A missing resource returns silently, without the log written for a null item.
            GameObject resourceObj = itemObj.GetResourceObj() as GameObject;
            if ((UnityEngine.Object)resourceObj == (UnityEngine.Object)null)
                return;
            // The prefab is instantiated only to take its "f05" and "PelvisRoot" children, which
            // are reparented here before the rest of the instance is destroyed. Both children must
            // exist, because the Find results are used without null checks.
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(resourceObj);
            Transform component1 = gameObject.transform.Find("f05");
            component1.parent = this.transform;
            Transform component2 = gameObject.transform.Find("PelvisRoot");
            component2.parent = this.transform;
            UnityEngine.Object.Destroy((UnityEngine.Object)gameObject);
            // Setting Transform.parent keeps the world placement, so local position, rotation and
            // scale are reset to identity after a wait.
            this.StartCoroutine(this.WairResetPosition());
            // For these four resource names, an inactive item gets every material of the model
            // tinted black.
            if (resourceObj.name == "f05_21" || resourceObj.name == "f05_22" || (resourceObj.name == "f05_23" || resourceObj.name == "f05_24"))
            {
                if (!itemObj.IsActive())
                    this.StartCoroutine(this.WaitToResetColor());
            }
            // The 1.5 second fade starts only when an object named "SleepSceneModifier" with a
            // FadeIn component exists in the scene.
            if (!((UnityEngine.Object)GameObject.Find("SleepSceneModifier") != (UnityEngine.Object)null) || !((UnityEngine.Object)GameObject.Find("SleepSceneModifier").GetComponent<FadeIn>() != (UnityEngine.Object)null))
                return;
            GameObject.Find("SleepSceneModifier").GetComponent<FadeIn>().StartFadeIn(1.5f);
        }
    }

    private IEnumerator WairResetPosition()
    {
        // WaitForSeconds(0) resumes on a later frame, after the objects destroyed in LoadByItem
        // are gone, so Find returns the newly attached children.
        yield return new WaitForSeconds(0.0f);
        Transform f05 = this.transform.Find("f05");
        f05.localPosition = Vector3.zero;
        f05.localRotation = Quaternion.Euler(Vector3.zero);
        f05.localScale = new Vector3(1f, 1f, 1f);
        Transform pelvisRoot = this.transform.Find("PelvisRoot");
        pelvisRoot.localPosition = Vector3.zero;
        pelvisRoot.localRotation = Quaternion.Euler(Vector3.zero);
        pelvisRoot.localScale = new Vector3(1f, 1f, 1f);
    }

    private IEnumerator WaitToResetColor()
    {
        yield return new WaitForSeconds(0.0f);
        Transform f05 = this.transform.Find("f05");
        // Renderer.materials gives each renderer its own material instances, so the tint changes
        // only this model's renderers.
        SkinnedMeshRenderer[] meshRenderers = f05.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int index1 = 0; index1 < meshRenderers.Length; ++index1)
        {
            Material[] materials = meshRenderers[index1].materials;
            for (int index2 = 0; index2 < materials.Length; ++index2)
                materials[index2].color = Color.black;
        }
    }

    /// <summary>
    /// ReLoadData runs before the tags are drawn so that their ranges use the scene's lists rather
    /// than the inspector defaults. Integer Random.Range excludes the upper bound and returns 0 for
    /// an empty list.
    /// </summary>
    private void Start()
    {
        GLAniController.Init();
        this.ReLoadData();
        this._current_bedscene_tag = Random.Range(0, this._SleepIdle.Length);
        this._current_wantsleep_tag = Random.Range(0, this._WantSleepAniNames.Length);
        this._current_wanteat_tag = Random.Range(0, this._WantEatAniNames.Length);
    }

    /// <summary>
    /// Copies the current scene's entry over the public lists and returns true. With no entry it
    /// returns false and keeps the existing values. The tags drawn in Start are not redrawn.
    /// </summary>
    public bool ReLoadData()
    {
        string name = SceneManager.GetActiveScene().name;
        if (GLAniController.s_dict.ContainsKey(name))
        {
            GLAniController.AniCtLJSON aniCtLjson = GLAniController.s_dict[name];
            this._IdleAniNames = aniCtLjson.idls;
            this._IdleSounds = aniCtLjson.idls_a;
            this._IdleAniWavingNames = aniCtLjson.idls_wav;
            this._IdleWavingSounds = aniCtLjson.idls_a_wav;
            this._WantEatAniNames = aniCtLjson.wanteat;
            this._WantEatSounds = aniCtLjson.wanteat_a;
            this._WantSleepAniNames = aniCtLjson.wantsleep;
            this._WantSleepSounds = aniCtLjson.wantsleep_a;
            this._NotHappyAniNames = aniCtLjson.nothappy;
            this._NotHappySounds = aniCtLjson.nothappy_a;
            this._RecordAniName = aniCtLjson.rec;
            this._SpeakAniName = aniCtLjson.spk;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the speak clip only when nothing is playing. Repeated per-frame calls therefore
    /// restart it each time it ends instead of cutting it off.
    /// </summary>
    public void SetMouseOpenNormalSize(float normalSize)
    {
        string clip = this._SpeakAniName;
        if (this.GetComponent<Animation>().isPlaying)
            return;
        this.m_currentAniClip = clip;
        this.GetComponent<Animation>().Play(clip);
    }

    public bool IsAnimationPlaying()
    {
        return this.GetComponent<Animation>().isPlaying;
    }

    /// <summary>
    /// The interactive flag is not cleared when a clip ends, so it counts only while something is
    /// playing.
    /// </summary>
    public bool IsInteractiveAnimationPlaying()
    {
        if (this.GetComponent<Animation>().isPlaying)
            return this._IsPlaInteractiveAnimation;
        return false;
    }

    public bool IsSoundPlaying()
    {
        if ((Object)this.GetComponent<AudioSource>() != (Object)null)
            return this.GetComponent<AudioSource>().isPlaying;
        return false;
    }

    private void StopAudioPlay()
    {
        if (!(bool)((Object)this.GetComponent<AudioSource>()))
            return;
        this.GetComponent<AudioSource>().Stop();
    }

    private void PlayAudio(string audioClipName)
    {
        // An empty name clears the clip and plays nothing. A name with no matching resource leaves
        // the clip null, and Play is skipped after the log line.
        if (string.IsNullOrEmpty(audioClipName))
        {
            this.GetComponent<AudioSource>().clip = (AudioClip)null;
        }
        else
        {
            AudioClip audioById = ResourceMgr.GetAudioById(audioClipName);
            MonoBehaviour.print((object)("aniCtl:playAudio " + audioClipName + " " + ((Object)audioById == (Object)null ? "not found res" : audioById.ToString())));
            this.GetComponent<AudioSource>().clip = audioById;
            if (!(bool)((Object)this.GetComponent<AudioSource>().clip))
                return;
            this.GetComponent<AudioSource>().Play();
        }
    }

    private void PlayAnimation(string clipName)
    {
        // Cross-fades over 0.1 seconds and starts at once. After MStartIdleContinueClick2 has
        // requested "down_20_p", the next request of any kind plays "getup_20_p", and only the
        // request after that plays its own clip.
        if (this.m_currentAniClip == "down_20_p")
        {
            this.m_currentAniClip = "getup_20_p";
            this.GetComponent<Animation>().CrossFadeQueued("getup_20_p", 0.1f, QueueMode.PlayNow);
        }
        else
        {
            this.m_currentAniClip = clipName;
            this.GetComponent<Animation>().CrossFadeQueued(clipName, 0.1f, QueueMode.PlayNow);
        }
    }

    /// <summary>
    /// Returns the name it played, or null for an empty list. In the bedroom the clip index is
    /// _current_bedscene_tag, wrapped to the length of the names list.
    /// </summary>
    private string PlayRandom(string[] names, string[] audioNames)
    {
        if (names == null || names.Length == 0)
            return (string)null;
        int index1 = Random.Range(0, names.Length);
        string clipName = names[index1];
        if (SceneManager.GetActiveScene().name == "BedRoom_Scene")
        {
            index1 = this._current_bedscene_tag % names.Length;
        }
        else
        {
            // Outside the bedroom, a draw that matches the last clip moves one step with wrap. For
            // names {"a","b","c"} with "b" last and a draw of 1, index 2 ("c") plays. A
            // single-name list always repeats.
            if (clipName == this.m_currentAniClip)
                index1 = checked((index1 + 1) % names.Length);
            clipName = names[index1];
        }
        string name = names[index1];
        this.PlayAnimation(name);
        if (audioNames != null && audioNames.Length != 0)
        {
            // A sound list the same length as the names is paired with it by index. A sound list
            // of any other length gets an independent random pick.
            int index2 = audioNames.Length == names.Length ? index1 : Random.Range(0, audioNames.Length);
            string audioClipName = audioNames[index2];
            this.PlayAudio(audioClipName);
        }
        return name;
    }

    public void MStopAll()
    {
        this.StopAudioPlay();
        this.GetComponent<Animation>().Stop();
    }

    public void MStartIdleAnimation()
    {
        // The sofa, sleeping and moving states take precedence, in that order, over the requested
        // idle. The want-eat, want-sleep, not-happy, continue-click, ToEat and random-animation
        // methods use the same order.
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                this.PlayRandom(this._IdleAniNames, this._IdleSounds);
            }
        }
    }

    /// <summary>
    /// Works like MStartIdleAnimation but marks the waving clip as interactive. While that clip
    /// plays, GLIptController does not start listening.
    /// </summary>
    public void MStartIdleWavingAnimation()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = true;
                this.PlayRandom(this._IdleAniWavingNames, this._IdleWavingSounds);
            }
        }
    }

    /// <summary>
    /// Skips the sofa, sleep and moving checks and always plays a random idle.
    /// </summary>
    public void MStartIdleAr()
    {
        this.StopAudioPlay();
        this._IsPlaInteractiveAnimation = false;
        this.PlayRandom(this._IdleAniNames, this._IdleSounds);
    }

    public void MStartIdleWantEat()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                // In these five room scenes, the clip fixed by _current_wanteat_tag plays with no
                // sound, so the list must not be empty there because it is indexed directly. In
                // other scenes a random clip and sound are drawn.
                if (SceneManager.GetActiveScene().name != "BedRoom_Scene" && SceneManager.GetActiveScene().name != "CloakRoom_Scene" && (SceneManager.GetActiveScene().name != "DiningRoom_Scene" && SceneManager.GetActiveScene().name != "LivingRoom_Scene") && SceneManager.GetActiveScene().name != "MakeUpRoom_Scene")
                    this.PlayRandom(this._WantEatAniNames, this._WantEatSounds);
                else
                    this.PlayAnimation(this._WantEatAniNames[this._current_wanteat_tag]);
            }
        }
    }

    public void MStartIdleWantSleep()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                // Uses the same scene rule as MStartIdleWantEat, with _current_wantsleep_tag.
                if (SceneManager.GetActiveScene().name != "BedRoom_Scene" && SceneManager.GetActiveScene().name != "CloakRoom_Scene" && (SceneManager.GetActiveScene().name != "DiningRoom_Scene" && SceneManager.GetActiveScene().name != "LivingRoom_Scene") && SceneManager.GetActiveScene().name != "MakeUpRoom_Scene")
                    this.PlayRandom(this._WantSleepAniNames, this._WantSleepSounds);
                else
                    this.PlayAnimation(this._WantSleepAniNames[this._current_wantsleep_tag]);
            }
        }
    }

    public void MStartIdleNotHappy()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                this.PlayRandom(this._NotHappyAniNames, this._NotHappySounds);
            }
        }
    }

    public void MStartIdleContinueClick()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                this.PlayRandom(this._ContinueClick, this._ContinueClickSound);
            }
        }
    }

    public void MStartIdleContinueClick2()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                this.PlayRandom(this._ContinueClick2, this._ContinueClickSound2);
            }
        }
    }

    public void ToEat()
    {
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                this._IsPlaInteractiveAnimation = false;
                this.PlayRandom(this._ToEat, this._ToEatSound);
            }
        }
    }

    /// <summary>
    /// For example, with _current_bedscene_tag 1 this plays "liedown_01" and the sound
    /// "c/liedown_01".
    /// </summary>
    public void ToSleep()
    {
        this.StopAudioPlay();
        this.PlayAnimation(this._ToSleep[this._current_bedscene_tag]);
        this.PlayAudio("c/" + this._ToSleep[this._current_bedscene_tag]);
    }

    public void ToAwake()
    {
        this.StopAudioPlay();
        this.PlayAnimation(this._ToAwake[this._current_bedscene_tag]);
        this.PlayAudio("c/" + this._ToAwake[this._current_bedscene_tag]);
    }

    /// <summary>
    /// Plays no sound and has no repeat check, so each call restarts the cross-fade into the sleep
    /// clip.
    /// </summary>
    private void MSleepIdle()
    {
        this._IsPlaInteractiveAnimation = false;
        this.StopAudioPlay();
        this.PlayAnimation(this._SleepIdle[this._current_bedscene_tag]);
    }

    public void MMoveIdle()
    {
        this._IsPlaInteractiveAnimation = false;
        this.StopAudioPlay();
        // Restarts "walk_00" only when another clip was last requested or nothing is playing.
        // Repeated calls therefore do not keep restarting the walk.
        if (this.m_currentAniClip != this._MoveIdle[0])
            this.PlayAnimation(this._MoveIdle[0]);
        else if (!this.GetComponent<Animation>().isPlaying)
            this.PlayAnimation(this._MoveIdle[0]);
    }

    public void MSitDownSofa()
    {
        this._IsPlaInteractiveAnimation = false;
        this.StopAudioPlay();
        this.PlayAnimation(this._setDownSofa);
    }

    public void MSitSofaIdle()
    {
        this._IsPlaInteractiveAnimation = false;
        this.StopAudioPlay();
        // A new sofa clip is drawn on every call.
        this.PlayAnimation(this._MoveSitSofaIdle[Random.Range(0, this._MoveSitSofaIdle.Length)]);
    }

    public void MStartMicRecordAnimation()
    {
        this.StopAudioPlay();
        this._IsPlaInteractiveAnimation = false;
        string recordAniName = this._RecordAniName;
        // Returns early when the record clip is already current. Otherwise it plays the clip and
        // queues "<name>_loop" to start once the others finish.
        if (this.m_currentAniClip == recordAniName)
            return;
        this.PlayAnimation(recordAniName);
        this.GetComponent<Animation>().PlayQueued(recordAniName + "_loop", QueueMode.CompleteOthers);
    }

    public void MStartMicSpeakAnimation()
    {
        this.StopAudioPlay();
        this._IsPlaInteractiveAnimation = false;
        // Stops any other clip so that SetMouseOpenNormalSize, which acts only when nothing is
        // playing, can start the speak clip. If the speak clip is already current, nothing
        // happens.
        if (this.m_currentAniClip != this._SpeakAniName)
            this.GetComponent<Animation>().Stop();
        else
            return;
        this.SetMouseOpenNormalSize(0.0f);
    }

    public void MStartRandomAni(int tag = 1)
    {
        if (this._RandomAniAll.Length <= 0)
            return;
        if (DALPetInfo.IsSitSoFa())
            this.MSitSofaIdle();
        else if (DALPetInfo.IsSleeping())
        {
            this.MSleepIdle();
        }
        else
        {
            if (DALPetInfo.IsMoving())
            {
                this.MMoveIdle();
            }
            else
            {
                this.StopAudioPlay();
                // A tag of 1 steps forward and any other value steps backward, wrapping at both
                // ends. With 3 clips and the cursor at 0, a backward step gives -1 and then 2.
                if (tag == 1)
                    ++this.current_random_ani;
                else
                    --this.current_random_ani;
                if (this.current_random_ani < 0)
                    this.current_random_ani = checked(this._RandomAniAll.Length - 1);
                if (this.current_random_ani >= this._RandomAniAll.Length)
                    this.current_random_ani = 0;
                this.PlayAnimation(this._RandomAniAll[this.current_random_ani].name);
                if (this._RandomAniAllSound.Length == 0)
                    return;
                // The sound uses the same index with a "c/" prefix, so a non-empty sound list is
                // expected to be as long as _RandomAniAll.
                this.PlayAudio("c/" + this._RandomAniAllSound[this.current_random_ani]);
            }
        }
    }

    public string MStartInteractiveAnimation(string[] animtionNames, string[] audioNames, bool waitingOtherInteractive = false)
    {
        // Returns null without playing when waitingOtherInteractive is set and an interactive clip
        // is playing. Otherwise it returns PlayRandom's result, which is null for an empty list.
        if (waitingOtherInteractive && this.IsInteractiveAnimationPlaying())
            return (string)null;
        this.StopAudioPlay();
        this._IsPlaInteractiveAnimation = true;
        return this.PlayRandom(animtionNames, audioNames);
    }

    public static void Init()
    {
        if (GLAniController.s_inited)
            return;
        GLAniController.ReInit();
    }

    /// <summary>
    /// Marks loading as done and replaces the whole shared dictionary with the parsed "json/aniCtl"
    /// text asset, keyed by scene name.
    /// </summary>
    public static void ReInit()
    {
        GLAniController.s_inited = true;
        string text = Resources.Load<TextAsset>("json/aniCtl").text;
        GLAniController.s_dict = JsonMapper.ToObject<Dictionary<string, GLAniController.AniCtLJSON>>(text);
    }

    /// <summary>
    /// One scene's entry. Each _a list holds the sound names for the list before it, and the _wav
    /// lists are the waving idle variants. rec and spk are the single record and speak clip names.
    /// </summary>
    [System.Serializable]
    public class AniCtLJSON
    {
        public string[] idls;
        public string[] idls_a;
        public string[] idls_wav;
        public string[] idls_a_wav;
        public string[] wantsleep;
        public string[] wantsleep_a;
        public string[] wanteat;
        public string[] wanteat_a;
        public string[] nothappy;
        public string[] nothappy_a;
        public string rec;
        public string spk;
    }
}
