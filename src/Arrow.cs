/*
 * Shows one direction arrow on a UISprite. SetArrowSprite picks the sprite for an orientation and
 * remembers it. SetArrowHideSprite later swaps to the matching "_1" variant of that direction and
 * plays the object's Animation. The sprite component is fetched in Awake, so both setters work
 * only after Awake has run.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{

    private UISprite _sprite;
    /// <summary>
    /// Set by SetArrowSprite so that SetArrowHideSprite can choose the variant for the same
    /// direction without being told it again.
    /// </summary>
    private DanceProgressControl.ArrowOrientation _currentArrowOrientation;
	// Use this for initialization
	void Awake ()
	{
	    _sprite = GetComponent<UISprite>();
	}
	
    void Start()
    {

    }


    public void SetArrowSprite(DanceProgressControl.ArrowOrientation _arrowori)
    {
        _currentArrowOrientation = _arrowori;
        _sprite.spriteName = GetSpriteName(_arrowori);
    }
    public void SetArrowHideSprite()
    {
        // The object must carry an Animation component, and its default clip plays right after the
        // sprite swap.
        _sprite.spriteName = GetSpriteHideName(_currentArrowOrientation);
        gameObject.GetComponent<Animation>().Play();
    }


    private string GetSpriteName(DanceProgressControl.ArrowOrientation _arrowori)
    {
        // Starts as the down sprite, so any orientation outside the four cases shows a down arrow.
        string spriteName = "arrow_down";
        switch (_arrowori)
        {
            case DanceProgressControl.ArrowOrientation.UP:
                spriteName = "arrow_up";
                break;
            case DanceProgressControl.ArrowOrientation.Down:
                spriteName = "arrow_down";
                break;
            case DanceProgressControl.ArrowOrientation.Left:
                spriteName = "arrow_left";
                break;
            case DanceProgressControl.ArrowOrientation.Right:
                spriteName = "arrow_right";
                break;
        }
        return spriteName;
    }

    private string GetSpriteHideName(DanceProgressControl.ArrowOrientation _arrowori)
    {
        // For orientations outside the four cases, the fallback here is the plain down sprite, not
        // its "_1" variant.
        string spriteName = "arrow_down";
        switch (_arrowori)
        {
            case DanceProgressControl.ArrowOrientation.UP:
                spriteName = "arrow_up_1";
                break;
            case DanceProgressControl.ArrowOrientation.Down:
                spriteName = "arrow_down_1";
                break;
            case DanceProgressControl.ArrowOrientation.Left:
                spriteName = "arrow_left_1";
                break;
            case DanceProgressControl.ArrowOrientation.Right:
                spriteName = "arrow_right_1";
                break;
        }
        return spriteName;
    }

}
