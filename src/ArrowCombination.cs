/*
 * Drives a row of Arrow components as one combination, giving each arrow its orientation by
 * position and hiding one arrow by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowCombination : MonoBehaviour
{

    public Arrow[] _arrowcombination;

	// Use this for initialization
	void Start () {
	
	}



    public void SetArrowSprite(List<DanceProgressControl.ArrowOrientation> _listArrow)
    {
        // The loop follows the array, not the list, so _listArrow needs at least as many entries
        // as there are arrows; extra entries are ignored.
        for (int i = 0; i < _arrowcombination.Length;i++ )
        {
            _arrowcombination[i].SetArrowSprite(_listArrow[i]);
        }
    }
    public void SetArrowhideSprite(int tag)
    {
        // tag is a zero-based index into _arrowcombination.
        _arrowcombination[tag].SetArrowHideSprite();
    }

}
