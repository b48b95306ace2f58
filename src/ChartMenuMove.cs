/*
 * Staggers two menu hotspots into view: both are hidden at start, _hs_up5 appears after 0.05 s,
 * and _hs_up3 appears 0.1 s later. _hs_up3 then tweens along y at _hs_up5's x while keeping its
 * own z. OnGameObjVisible replays that tween only while this object is inactive itself.
 */
using UnityEngine;
using System.Collections;

public class ChartMenuMove : MonoBehaviour 
{
	public GameObject _hs_up3;
	public GameObject _hs_up5;
	// Use this for initialization
	void Start () 
	{
		_hs_up3.SetActive(false);
		_hs_up5.SetActive(false);
		StartCoroutine(WaitToVisible());
	}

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
}
