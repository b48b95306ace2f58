/*
 * Shows one of four tip panels (clean, beau, sleep, eat) with a scale-in tween, starts a fade
 * after 5 seconds, and hides the other three. Each panel has an is_show flag, so it appears only
 * once until a caller passes true to re-arm it. A show restarts that panel's fade coroutine by
 * name, so showing it again resets the 5-second wait. Each panel needs TweenAlpha, TweenScale and
 * UISprite components, and the static instace is set in Awake.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
public class TipBombBoxScirpt : MonoBehaviour {
	public GameObject _panel_obj_calen;
	public GameObject _panel_obj_beau;
	public GameObject _panel_obj_sleep;
	public GameObject _panel_obj_eat;

	/// <summary>
	/// One flag per panel, in the order clean, beau, sleep, eat. Each starts true and is cleared by
	/// the first show.
	/// </summary>
	private bool is_show1 = true;
	private bool is_show2 = true;
	private bool is_show3 = true;
	private bool is_show4 = true;
	public static TipBombBoxScirpt instace = null;

	void Awake()
	{
		instace = this;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Deactivates every panel except obj. None of the four fields is null-checked here, so all
	/// must be assigned.
	/// </summary>
	void CheckObjVisible(GameObject obj)
	{

		if(_panel_obj_calen!=obj)
		{
			_panel_obj_calen.SetActive(false);
		}
		if(_panel_obj_beau!=obj)
		{
			_panel_obj_beau.SetActive(false);
		}
		if(_panel_obj_sleep!=obj)
		{
			_panel_obj_sleep.SetActive(false);
		}
		if(_panel_obj_eat!=obj)
		{
			_panel_obj_eat.SetActive(false);
		}
	}



	public void PanelShowClean(bool clean=false)
	{
		// Passing true re-arms the panel. Passing false leaves the flag alone, so a second default
		// call after a show returns at once.
		if(clean)
		{
			is_show1 = clean;
		}
		if(!is_show1)
		{
			return;
		}
		// The flag is cleared before the null check, so a missing panel still uses up its one
		// show.
		is_show1 = false;
		if(_panel_obj_calen!=null)
		{
			_panel_obj_calen.SetActive(true);
			// The fade is turned off and alpha set back to 1, so a panel caught mid-fade reappears
			// fully opaque.
			_panel_obj_calen.GetComponent<TweenAlpha>().enabled = false;
			_panel_obj_calen.GetComponent<UISprite>().alpha = 1f;
			TweenScale ts = _panel_obj_calen.GetComponent<TweenScale>();
			ts.enabled = true;
			// The tween is rewound so the scale-in plays from its start on every show.
			ts.ResetToBeginning();
			ts.PlayForward();
			// Stopping by the same string name that started the coroutine cancels any pending
			// fade, so the 5-second countdown starts over.
			StopCoroutine("HidPanleClean");
			StartCoroutine("HidPanleClean");
			CheckObjVisible(_panel_obj_calen);
		}
	}

   public  void PanelHideClean()
	{
		if(_panel_obj_calen!=null)
		{
			// A panel that is already inactive is left alone.
			if(!_panel_obj_calen.activeSelf)
			{
				return;			
			}
			// Alpha is reset before deactivating, so the next activation does not start
			// transparent.
			_panel_obj_calen.GetComponent<UISprite>().alpha = 1f;
			_panel_obj_calen.SetActive(false);
		}
	}

	IEnumerator HidPanleClean()
	{
		// After 5 seconds the fade begins. The panel stays active; only the hide methods
		// deactivate it.
		yield return new WaitForSeconds(5f);
		TweenAlpha al = _panel_obj_calen.GetComponent<TweenAlpha>();
		al.enabled = true;
		al.ResetToBeginning();
		al.PlayForward();
	}

	public void PanelCleanEnd()
	{
		PanelHideClean();
	}



	/// <summary>
	/// Same pattern as PanelShowClean, using is_show2, the beau panel and HidPanleBeau.
	/// </summary>
	public void PanelShowBeau( bool beau=false)
	{
		if(beau)
		{
			is_show2 = beau;
		}
		if(!is_show2)
		{
			return;
		}
		is_show2 = false;
		if(_panel_obj_beau!=null)
		{
			_panel_obj_beau.SetActive(true);
			_panel_obj_beau.GetComponent<TweenAlpha>().enabled = false;
			_panel_obj_beau.GetComponent<UISprite>().alpha = 1f;
			TweenScale ts = _panel_obj_beau.GetComponent<TweenScale>();
			ts.enabled = true;
			ts.ResetToBeginning();
			ts.PlayForward();
			StopCoroutine("HidPanleBeau");
			StartCoroutine("HidPanleBeau");
			CheckObjVisible(_panel_obj_beau);
		}
	}
	
	public  void PanelHideBeau()
	{
		if(_panel_obj_beau!=null)
		{
			if(!_panel_obj_beau.activeSelf)
			{
				return;			
			}
			_panel_obj_beau.GetComponent<UISprite>().alpha = 1f;
			_panel_obj_beau.SetActive(false);
		}
	}

	
	IEnumerator HidPanleBeau()
	{
		yield return new WaitForSeconds(5f);
		TweenAlpha al = _panel_obj_beau.GetComponent<TweenAlpha>();
		al.enabled = true;
		al.ResetToBeginning();
		al.PlayForward();
	}
	
	public void PanelBeauEnd()
	{
		PanelHideBeau();
	}







	/// <summary>
	/// Same pattern as PanelShowClean, using is_show3, the sleep panel and HidPanleSleep.
	/// </summary>
	public void PanelShowSleep(bool sleep=false)
	{
		if(sleep)
		{
			is_show3 = sleep;
		}
		if(!is_show3)
		{
			return;
		}
		is_show3 = false;
		if(_panel_obj_sleep!=null)
		{
			_panel_obj_sleep.SetActive(true);
			_panel_obj_sleep.GetComponent<TweenAlpha>().enabled = false;
			_panel_obj_sleep.GetComponent<UISprite>().alpha = 1f;
			TweenScale ts = _panel_obj_sleep.GetComponent<TweenScale>();
			ts.enabled = true;
			ts.ResetToBeginning();
			ts.PlayForward();
			StopCoroutine("HidPanleSleep");
			StartCoroutine("HidPanleSleep");
			CheckObjVisible(_panel_obj_sleep);
		}
	}
	
	public  void PanelHideSleep()
	{
		if(_panel_obj_sleep!=null)
		{
			if(!_panel_obj_sleep.activeSelf)
			{
				return;			
			}
			_panel_obj_sleep.GetComponent<UISprite>().alpha = 1f;

			_panel_obj_sleep.SetActive(false);
		}
	}
	
	
	IEnumerator HidPanleSleep()
	{
		yield return new WaitForSeconds(5f);
		TweenAlpha al = _panel_obj_sleep.GetComponent<TweenAlpha>();
		al.enabled = true;
		al.ResetToBeginning();
		al.PlayForward();
	}
	
	public void PanelSleepEnd()
	{
		PanelHideSleep();
	}






	/// <summary>
	/// Same pattern as PanelShowClean, using is_show4, the eat panel and HidPanleEat.
	/// </summary>
	public void PanelShowEat(bool eat=false)
	{
		if(eat)
		{
			is_show4 = eat;
		}
		if(!is_show4)
		{
			return;
		}
		is_show4 = false;
		if(_panel_obj_eat!=null)
		{
			_panel_obj_eat.SetActive(true);
			_panel_obj_eat.GetComponent<TweenAlpha>().enabled = false;
			_panel_obj_eat.GetComponent<UISprite>().alpha = 1f;
			TweenScale ts = _panel_obj_eat.GetComponent<TweenScale>();
			ts.enabled = true;
			ts.ResetToBeginning();
			ts.PlayForward();
			StopCoroutine("HidPanleEat");
			StartCoroutine("HidPanleEat");
			CheckObjVisible(_panel_obj_eat);
		}
	}
	
	public  void PanelHideEat()
	{
		if(_panel_obj_eat!=null)
		{
			if(!_panel_obj_eat.activeSelf)
			{
				return;			
			}
			_panel_obj_eat.GetComponent<UISprite>().alpha = 1f;
			_panel_obj_eat.SetActive(false);
		}
	}
	
	
	IEnumerator HidPanleEat()
	{
		yield return new WaitForSeconds(5f);
		TweenAlpha al = _panel_obj_eat.GetComponent<TweenAlpha>();
		al.enabled = true;
		al.ResetToBeginning();
		al.PlayForward();
	}
	
	public void PanelEatEnd()
	{
		PanelHideEat();
	}


}
