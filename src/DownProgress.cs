/*
 * Shows one arrow sequence at a time from the _arrowcombination slots. It picks the slot whose
 * index is the sequence length minus one, so each slot holds a fixed arrow count. SetCurrentArrow
 * then marks single arrows in that slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;

public class DownProgress:MonoBehaviour
{
	public ArrowCombination[] _arrowcombination;

	public int _current_tag;

	void Start()
	{

	}

	public void SetCurrentArrow(int tag)
	{
		if (_current_tag < 0)
		{
			return;
		}
		// tag is an arrow's position within the shown sequence, not a slot index.
		_arrowcombination[_current_tag].SetArrowhideSprite(tag);
	}

	public void SetCurrentArrowCombination(List<DanceProgressControl.ArrowOrientation> _listArrow)
	{
		if (null == _listArrow || _listArrow.Count <= 0) 
		{
			return;
		}

		for(int i = 0; i < _arrowcombination.Length; i++)
		{
			_arrowcombination[i].gameObject.SetActive(false);
		}

		// Three arrows use slot 2, so the array needs a slot for every sequence length that can be
		// produced.
		_current_tag = _listArrow.Count - 1;
		if (_current_tag < 0) 
		{
			_current_tag = 0;
			return;
		}
		_arrowcombination [_current_tag].gameObject.SetActive (true);
		_arrowcombination[_current_tag].SetArrowSprite(_listArrow);
	}

	public void SetAllArrowCombinationHide()
	{
		for(int i = 0; i < _arrowcombination.Length; i++)
		{
			_arrowcombination[i].gameObject.SetActive(false);
		}
	}
}
