/*
 * Level map whose children are named "LevelupunlockItems - N". Start reads the level, wires every
 * child button to load the rewards scene, and starts a coroutine that centres the map and marks
 * levels 1 to N as reached. On the first Update, LevelUpAni places the avatar PersonMove. After a
 * fresh level-up it tweens from the previous item to the current one, otherwise it sits on the
 * current item. TweenMoveEnd waits 2 s and loads the rewards scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DAL;

public class LevelUp_UIController : MonoBehaviour
{

    public GameObject PersonMove;
    private int CurrentLevel;
    public UILabel min_label;
    public GameObject _upgrade_spund;
    /// <summary>
    /// Makes LevelUpAni run once, on the first frame after Start.
    /// </summary>
    private bool is_load = true;
    private string LevelUpSceneName = "Scene_LevelUpRewards";
    // Use this for initialization
    void Start()
    {
        CurrentLevel = DALPetExp.GetCurrentLevel();
        StartCoroutine(CenterCurrentLevel());

        // Only direct children with a UIButton get the click handler; any of them loads the
        // rewards scene.
        for (int i = 0, imax = transform.childCount; i < imax; ++i)
        {
            Transform trans = transform.GetChild(i);

            if (trans.GetComponent<UIButton>() != null)
            {
               UIEventListener.Get(trans.gameObject).onClick=ClickButton;
            }
        }
    }

    void Update()
    {
        if (is_load)
        {
            is_load = false;
            LevelUpAni();
        }
    }

    public void ClickButton(GameObject Self)
    {
		UnityEngine.SceneManagement.SceneManager.LoadScene (LevelUpSceneName);
    }


    IEnumerator CenterCurrentLevel()
    {
        // The 0.2 s delay lets the map's layout settle before centring.
        yield return new WaitForSeconds(0.2f);
        var center = transform.GetComponent<UICenterOnChild>();
        print(CurrentLevel);
        print(center);
        // Item numbers are clamped to at least 1: level 1 gives target 1 and from 1, level 5 gives
        // 5 and 4.
        Transform _target = transform.Find("LevelupunlockItems - " + ( CurrentLevel < 1? 1 : CurrentLevel  ).ToString());
        Transform _from = transform.Find("LevelupunlockItems - " + ( CurrentLevel -1 < 1? 1 : CurrentLevel -1 ).ToString());
        if (center != null && _target != null)
        {
            // Strength 1000 makes the centring near instant; it is lowered to 8 after a second so
            // later drags feel normal.
            center.springStrength = 1000;
            if (UplevelController.NewLevelUp)
            {
                // After a fresh level-up the map centres on the previous item, where the avatar's
                // walk begins.
                center.CenterOn(_from);
            }
            else
            {
                center.CenterOn(_target);
            }
        }
        // Every level up to the current one is shown as reached: gift hidden, upgrade sprite, and
        // label colours copied from min_label.
        for (int i = 1; i <= CurrentLevel; i++)
        {
            Transform _find_item = transform.Find("LevelupunlockItems - "+i.ToString());
            if (_find_item != null)
            {
                _find_item.Find("gift - Sprite").gameObject.SetActive(false);

                _find_item.GetComponent<UISprite>().spriteName = "LevelButton-Upgrade";
                _find_item.GetComponent<UIButton>().normalSprite = "LevelButton-Upgrade";
                _find_item.Find("Label").gameObject.GetComponent<UILabel>().effectColor = min_label.effectColor;
                _find_item.Find("Label").gameObject.GetComponent<UILabel>().color = min_label.color;
            }
        }
        yield return new WaitForSeconds(1f);
        center.springStrength = 8;

    }
    
    void LevelUpAni()
    {
        Transform _target = transform.Find("LevelupunlockItems - " + (CurrentLevel < 1 ? 1 : CurrentLevel).ToString());
        Transform _from = transform.Find("LevelupunlockItems - " + (CurrentLevel - 1 < 1 ? 1 : CurrentLevel - 1).ToString());
        // At level 1 the start and target item are the same, so the target point is taken first and
        // lowering the start item gives the walk some distance.
        Vector3 _to = _target.position;
        if (CurrentLevel == 1)
        {
            _from.position = _from.position - new Vector3(0,0.2f,0);
        }
        
        print(_from);
        if (UplevelController.NewLevelUp)
        {
            // The avatar stands 0.2 units above the item. The tween then runs from there to the
            // target item, converted into this object's local space.
            PersonMove.transform.position = _from.position + new Vector3(0, 0.2f, 0);
            TweenPosition _tween = PersonMove.GetComponent<TweenPosition>();
            if (_tween != null)
            {
                _tween.SetStartToCurrentValue();
                _tween.to = transform.InverseTransformPoint(_to + new Vector3(0, 0.2f, 0));
                print(_tween.to);
                _tween.Toggle();
            }
            // Activating this object plays the level-up sound.
            _upgrade_spund.SetActive(true);
        }
        else
        {
            PersonMove.transform.position = _target.position + new Vector3(0, 0.2f, 0);
        }

    }

    /// <summary>
    /// Called when the avatar's tween finishes.
    /// </summary>
    public void TweenMoveEnd()
    {
        StartCoroutine(WaitToLevelUpReward());


    }

    IEnumerator WaitToLevelUpReward()
    {
        yield return new WaitForSeconds(2f);
		UnityEngine.SceneManagement.SceneManager.LoadScene (LevelUpSceneName);
    }
}
