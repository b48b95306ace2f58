/*
 * Shows a counter on its label with an "X" prefix, so 12 becomes "X12".
 */
using UnityEngine;

public class DanceFontEffect : MonoBehaviour 
{
    public UILabel _label;
	// Use this for initialization
	void Start () 
    {
	}

    public void SetCurrentNum(int num)
    {
        _label.text = "X" + num.ToString();
    }
}
