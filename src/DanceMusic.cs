/*
 * One row of a song list. SetMusicValue picks row tag of Commondata.music_list and copies its
 * columns 0, 1 and 2 into _label_name, _label_bpm and _label_time. SetMusicIsCurrentSelect
 * highlights the row by tinting the labels yellow and replaying its TweenScale from the start.
 * Deselecting sets the labels back to white and the scale back to 1.
 */
using UnityEngine;

public class DanceMusic : MonoBehaviour 
{
    public UILabel _label_name;
    public UILabel _label_bpm;
    public UILabel _label_time;

    int _cu_tag = 0;
	// Use this for initialization
	void Start () 
    {
	}

    public void SetMusicValue(int tag)
    {
        _cu_tag = tag;
        ChangeMusicLabel();
    }

    void ChangeMusicLabel()
    {
        _label_name.text = Commondata.music_list[_cu_tag,0];
        _label_bpm.text = Commondata.music_list[_cu_tag,1];
        _label_time.text = Commondata.music_list[_cu_tag,2];
    }

    public void SetMusicIsCurrentSelect(bool var)
    {
        if (var)
        {
            gameObject.GetComponent<TweenScale>().enabled = true;
            gameObject.GetComponent<TweenScale>().ResetToBeginning();
            gameObject.GetComponent<TweenScale>().PlayForward();

            _label_name.color = Color.yellow;
            _label_bpm.color = Color.yellow;
            _label_time.color = Color.yellow;
            
        }else{
            _label_name.color = Color.white;
            _label_bpm.color = Color.white;
            _label_time.color = Color.white;
            // Setting the scale directly returns a previously selected row to normal size.
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
