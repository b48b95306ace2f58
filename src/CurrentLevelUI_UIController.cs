/*
 * Two level-screen behaviours. CurrentLevel reads the pet's level from DALPetExp once at Start and
 * writes it into the UILabel on its own object. LevelUIManager runs a slide-out panel with two
 * pages. Start hides both pages, the background collider and the close button, shows a loading
 * cover, then a coroutine snaps the panel to the _begin anchor and hides the cover. ButtonGirl and
 * ButtonSetting show one page and tween the panel out, and ButtonClose reverses every one of those
 * changes.
 */
using UnityEngine;
using System.Collections;
using DAL;

public class CurrentLevel : MonoBehaviour
{

    public int current_level = new int();
    
    // Use this for initialization
    void Start()
    {
        GetCurrentLevel();
        // Needs a UILabel on the same GameObject; the level must be fetched first or the label
        // shows the field's default 0.
        this.GetComponent<UILabel>().text = current_level.ToString();
    }
    public void GetCurrentLevel()
    {
        current_level = DALPetExp.GetCurrentLevel();
    }



}

public class LevelUIManager : MonoBehaviour
{
    public GameObject _obj_panel;

    public GameObject _obj_girl;

    public GameObject _obj_setting;

    public UIButton _button_girl;

    public UIButton _button_setting;

    public UIButton _button;

    public GameObject _obj_background;

    public GameObject _obj_load;

    public Transform _begin;

    public Transform _end;

    /// <summary>
    /// True while the panel sits at _end, so switching between the girl and setting pages doesn't
    /// replay the slide-in tween.
    /// </summary>
    bool is_open = false;

    void Start()
    {
        _obj_girl.SetActive(false);
        _obj_setting.SetActive(false);
        _obj_background.GetComponent<BoxCollider>().enabled = false;
        _button.gameObject.SetActive(false);

        _obj_load.SetActive(true);
        StartCoroutine(WaitToInitPositon());

    }

    /// <summary>
    /// The panel is placed at _begin only after 0.1 s, and the loading cover stays up 0.15 s longer
    /// so the jump is hidden.
    /// </summary>
    IEnumerator WaitToInitPositon()
    {
        yield return new WaitForSeconds(0.1f);
        _obj_panel.transform.localPosition = _begin.localPosition;
        yield return new WaitForSeconds(0.15f);
        _obj_load.SetActive(false);
    }




    public void ButtonGirl()
    {
        _obj_girl.SetActive(true);
        _obj_setting.SetActive(false);
        _button_girl.normalSprite = "baby1";
        _button_setting.normalSprite = "setting2";
        _obj_background.GetComponent<BoxCollider>().enabled = true;
        _button.gameObject.SetActive(true);
        // Only the first page opened slides the panel; the sprites and pages still swap on every
        // press.
        if (!is_open)
        {
            PanelToMove(_begin.localPosition, _end.localPosition);
        }
        is_open = true;
    }

    public void ButtonSetting()
    {
        _obj_girl.SetActive(false);
        _obj_setting.SetActive(true);
        _button_girl.normalSprite = "baby2";
        _button_setting.normalSprite = "setting1";
        _obj_background.GetComponent<BoxCollider>().enabled = true;
        _button.gameObject.SetActive(true);
        if (!is_open)
        {
            PanelToMove(_begin.localPosition, _end.localPosition);
        }
        is_open = true;
    }

    public void ButtonClose()
    {
        is_open = false;
        _obj_girl.SetActive(false);
        _obj_setting.SetActive(false);
        _button_girl.normalSprite = "baby2";
        _button_setting.normalSprite = "setting2";
        _obj_background.GetComponent<BoxCollider>().enabled = false;
        _button.gameObject.SetActive(false);
        // Close always tweens from _end to _begin, even when the panel was never opened.
        PanelToMove(_end.localPosition, _begin.localPosition);
    }

    void PanelToMove( Vector3 begin , Vector3 end)
    {
        TweenPosition _tween = _obj_panel.GetComponent<TweenPosition>();
        _tween.enabled = true;
        _tween.from = begin;
        _tween.to = end;
        _tween.duration = 0.6f;
        // ResetToBeginning rewinds the reused tween so it starts from the new from value, not from
        // where its last run stopped.
        _tween.ResetToBeginning();
        _tween.PlayForward();
    }
}
