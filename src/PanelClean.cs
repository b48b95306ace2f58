/*
 * Shows panel_clean at start, then after five seconds plays its TweenAlpha, and AlpheEnd
 * deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class PanelClean : MonoBehaviour {

	public static PanelClean instace = null;

	public GameObject panel_clean;

	void  Start () {
		PanelShow();
		StartCoroutine(HidPanle());
	
	}
	IEnumerator HidPanle()
	{
		yield return new WaitForSeconds(5f);
		TweenAlpha al = panel_clean.GetComponent<TweenAlpha>();
		al.enabled = true;
		// Resetting before PlayForward makes the fade start from its first value every time.
		al.ResetToBeginning();
		al.PlayForward();
	}
	public void PanelShow()
	{
		if(panel_clean != null)
		{
			panel_clean.SetActive(true);
		}
	}
	public void PanelHide()
	{
		if(panel_clean != null)
		{
			panel_clean.SetActive(false);
		}
	}
	public void AlpheEnd()
	{
		PanelHide();
	}
}
