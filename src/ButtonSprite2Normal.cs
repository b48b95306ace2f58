/*
 * On start, every UIButton under this object gets its normal sprite for hover, pressed and
 * disabled, so the buttons look the same in every state.
 */
using UnityEngine;

public class ButtonSprite2Normal : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		UIButton[] btns = GetComponentsInChildren<UIButton>();

		for (int i = 0; i < btns.Length; i++) {

			btns [i].hoverSprite = btns [i].normalSprite;
			btns [i].pressedSprite = btns [i].normalSprite;
			btns [i].disabledSprite = btns [i].normalSprite;
			
		}
	}
}
