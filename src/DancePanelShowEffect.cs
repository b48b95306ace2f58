/*
 * Shows judgement text effects (perfect, great, good, miss) and a combo counter above a character
 * in the dance scene. Each Show call goes through CheckObjVisible. It activates only the requested
 * effect, deactivates the others, records it in _current_effect and restarts its alpha and scale
 * tweens. Perfect, great and good also start a coroutine that reveals and replays the combo effect
 * a frame later. Update keeps the active effect and the combo pinned to two head anchors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;
public class DancePanelShowEffect:MonoBehaviour
{
	public DanceControl _dancecontrol;
	public DanceFontEffect _effect_perfect;
	public DanceFontEffect _effect_good;
	public DanceFontEffect _effect_great;
	public DanceFontEffect _effect_miss;
	public DanceFontEffect _effect_combo;
	public GameObject _head_position;
	public GameObject _head_combo_position;
	public AudioClip _clipmiss;
	DanceFontEffect _current_effect;

	void Start()
	{

	}

	void Update()
	{
		if (_current_effect != null)
		{
			CheckCurrentEffectPosition();
		}
		if (_effect_combo.gameObject.activeSelf)
		{
			CheckComboPosition();
		}
	}

	public void ShowGood(int num)
	{

		CheckObjVisible(_effect_good);
		_effect_good.SetCurrentNum(num);
	}

	public void ShowGreat(int num)
	{
		CheckObjVisible(_effect_great);
		_effect_great.SetCurrentNum(num);
	}

	public void ShowPerfect(int num)
	{
		CheckObjVisible(_effect_perfect);
		_effect_perfect.SetCurrentNum(num);
	}

	public void ShowCombo(int num)
	{
		// Only updates the combo number. The combo becomes visible through the perfect, great and
		// good calls.
		_effect_combo.SetCurrentNum(num);
	}

	public void ShowMiss(int num)
	{
		CheckObjVisible(_effect_miss);
		_effect_miss.SetCurrentNum(num);

		// Miss is the only judgement that plays a sound, and it does so through DanceControl.
		_dancecontrol.PlaySound(_clipmiss);
	}
	void CheckCurrentEffectPosition()
	{
		// The anchor is projected from world to screen by the main 3D camera, then from screen to
		// world by the UI camera. This lets the label follow the anchor whenever either camera
		// moves.
		_current_effect.transform.transform.position = UICamera.currentCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(_head_position.transform.position));
	}

	void CheckComboPosition()
	{
		_effect_combo.transform.transform.position = UICamera.currentCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(_head_combo_position.transform.position));
	}


	void CheckObjVisible(DanceFontEffect _effect)
	{
		// The combo effect is shown only by WaitComboEffectShow, never by this method.
		if(_effect_combo == _effect)
		{
			return;
		}

		if (_effect_perfect == _effect)
		{
			StartCoroutine(WaitComboEffectShow());
			_effect_perfect.gameObject.SetActive(true);
			_current_effect = _effect_perfect;
		}
		else
		{
			_effect_perfect.gameObject.SetActive(false);
		}

		if (_effect_good == _effect)
		{
			StartCoroutine(WaitComboEffectShow());
			_effect_good.gameObject.SetActive(true);
			_current_effect = _effect_good;
		}
		else
		{
			_effect_good.gameObject.SetActive(false);
		}

		if (_effect_great == _effect)
		{
			StartCoroutine(WaitComboEffectShow());
			_effect_great.gameObject.SetActive(true);
			_current_effect = _effect_great;
		}
		else
		{
			_effect_great.gameObject.SetActive(false);
		}

		if (_effect_miss == _effect)
		{
			_effect_miss.gameObject.SetActive(true);
			_current_effect = _effect_miss;
		}
		else
		{
			_effect_miss.gameObject.SetActive(false);
		}

		// _current_effect is never cleared. After a null call every effect is inactive, but the
		// last effect's tweens are still reset here.
		if (_current_effect != null)
		{
			_current_effect.gameObject.GetComponent<TweenAlpha>().enabled = true;
			_current_effect.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			_current_effect.gameObject.GetComponent<TweenAlpha>().PlayForward();

			_current_effect.gameObject.GetComponent<TweenScale>().enabled = true;
			_current_effect.gameObject.GetComponent<TweenScale>().ResetToBeginning();
			_current_effect.gameObject.GetComponent<TweenScale>().PlayForward();
		}
	}


	public void EndAnimation()
	{
		if (_current_effect != null)
		{
			// Null matches no effect, so all four judgement effects are hidden.
			CheckObjVisible(null);
		}
	}

	public void EndComboAnimation()
	{

		// The combo is hidden only after some judgement effect has been shown once, because
		// _current_effect never returns to null.
		if (_current_effect != null)
		{
			_effect_combo.gameObject.SetActive(false);
		}
	}

	IEnumerator WaitComboEffectShow()
	{
		// A zero-second wait defers the combo reveal to a later frame, after the judgement effect
		// has been activated.
		yield return new WaitForSeconds(0f);
		_effect_combo.gameObject.SetActive(true);
		_effect_combo.gameObject.GetComponent<TweenAlpha>().enabled = true;
		_effect_combo.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		_effect_combo.gameObject.GetComponent<TweenAlpha>().PlayForward();
		
		_effect_combo.gameObject.GetComponent<TweenScale>().enabled = true;
		_effect_combo.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		_effect_combo.gameObject.GetComponent<TweenScale>().PlayForward();
	}
}
