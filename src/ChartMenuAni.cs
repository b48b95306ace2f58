/*
 * Drives a menu in which two hotspot objects start hidden and then appear in turn. _hs_up5 shows
 * after 0.05 s and _hs_up3 after another 0.1 s; _hs_up3 then tweens into place with its x aligned
 * to _hs_up5 and its z kept. The two buttons either open the eat or sleep prompt when the pet's
 * status asks for it, or start a random animation in one direction.
 */
using UnityEngine;
using System.Collections;

public class ChartMenuAni : MonoBehaviour 
{
	public GameObject _hs_up3;
	public GameObject _hs_up5;
	private GLAniController _anictl;
	// Use this for initialization
	void Start () 
	{
		_anictl = (GLAniController)Object.FindObjectOfType<GLAniController>();
		_hs_up3.SetActive(false);
		_hs_up5.SetActive(false);
		StartCoroutine(WaitToVisible());
	}

	/// <summary>
	/// The tween's x is taken from _hs_up5 and its z from _hs_up3's current position; only the y
	/// values of the tween's existing endpoints are kept.
	/// </summary>
	IEnumerator WaitToVisible()
	{
		yield return new WaitForSeconds(0.05f);
		_hs_up5.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		_hs_up3.SetActive(true);
		TweenPosition _ps3 = _hs_up3.GetComponent<TweenPosition>();
		_ps3.enabled = true;
		_ps3.ResetToBeginning();
		_ps3.from = new Vector3(_hs_up5.transform.localPosition.x, _ps3.from.y, _hs_up3.transform.localPosition.z);
		_ps3.to = new Vector3(_hs_up5.transform.localPosition.x, _ps3.to.y, _hs_up3.transform.localPosition.z);
		_ps3.PlayForward();
	}
	
	public void OnGameObjVisible()
	{
		// Replays the tween only while this GameObject is inactive itself; when active, it returns
		// at once.
		if(gameObject.activeSelf)
		{
			return;
		}
		
		TweenPosition _ps3 = _hs_up3.GetComponent<TweenPosition>();
		_ps3.enabled = true;
		_ps3.ResetToBeginning();
		_ps3.from = new Vector3(_hs_up5.transform.localPosition.x, _ps3.from.y, _hs_up3.transform.localPosition.z);
		_ps3.to = new Vector3(_hs_up5.transform.localPosition.x, _ps3.to.y, _hs_up3.transform.localPosition.z);
		_ps3.PlayForward();
	}

	public void ButtonLeft()
	{
		StatusController status = StatusController.GetSingleton ();
		if (status != null) {
			switch(status._CurrentStatus)
			{
			// A pending want-eat or want-sleep status takes precedence: it shows the matching
			// panel if the panel instance exists and skips the animation either way.
			case StatusController.EnumStatus.WANTEAT:
				if(TipBombBoxScirpt.instace!=null)
				{
					TipBombBoxScirpt.instace.PanelShowEat(true);
				}
				return;
			case StatusController.EnumStatus.WANTSLEEP:
				if(TipBombBoxScirpt.instace!=null)
				{
					TipBombBoxScirpt.instace.PanelShowSleep(true);
				}
				return;
			default:
				break;
			}
		}
		// Passes -1 here and 1 in BUttonRight, selecting opposite directions for the random
		// animation.
		_anictl.MStartRandomAni (-1);
	}
	
	public void BUttonRight()
	{
		StatusController status = StatusController.GetSingleton ();
		if (status != null) {
			switch(status._CurrentStatus)
			{
			case StatusController.EnumStatus.WANTEAT:
				if(TipBombBoxScirpt.instace!=null)
				{
					TipBombBoxScirpt.instace.PanelShowEat(true);
				}
				return;
			case StatusController.EnumStatus.WANTSLEEP:
				if(TipBombBoxScirpt.instace!=null)
				{
					TipBombBoxScirpt.instace.PanelShowSleep(true);
				}
				return;
			default :
				break;
			}
		}
		_anictl.MStartRandomAni (1);
	}
}
