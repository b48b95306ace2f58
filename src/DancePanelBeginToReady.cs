/*
 * Transition panel for the ready state: StartToReady activates it and replays its background alpha
 * tween from the start, and EndAnimation deactivates it.
 */
using UnityEngine;

public class DancePanelBeginToReady : MonoBehaviour 
{
    public DanceControl _dancecontrol;
    public GameObject _panel_bg;
	// Use this for initialization
	void Start () 
    {
	}

    public void StartToReady()
    {
        gameObject.SetActive(true);
       _panel_bg.GetComponent<TweenAlpha>().enabled = true;
       _panel_bg.GetComponent<TweenAlpha>().ResetToBeginning();
       _panel_bg.GetComponent<TweenAlpha>().PlayForward();
    }

    public void EndAnimation()
    {
        gameObject.SetActive(false);
    }
}
