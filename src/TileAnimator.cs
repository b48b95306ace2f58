using UnityEngine;

public class TileAnimator : MonoBehaviour {

	//tile's current transform
	private Transform _transform;
	
	//place holder tile's scale (Less scale for z-axis)
	private Vector3 growTile;
	
	//scale speed
	private float scaleSpeed;

	
	//old tile position (before animation)
	private Vector3 oldPosition;
	
	//new tile position (after animation)
	private Vector3 newPosition;

	private bool isAnimationFinished;

    void Awake()
    {
        oldPosition = transform.position;
        newPosition = transform.position;
        isAnimationFinished = true;
    }
	// Update is called once per frame
	void Update () {
			
	}

	/// <summary>
	/// Sets the initial and final positions of the animation before we change the tile position.
	/// </summary>
	public void setPosition(Vector3 sourcePosition, Vector3 targetPosition){
		oldPosition = sourcePosition;
		newPosition = targetPosition;
	}

	/// <summary>
	/// Animates the position change.
	/// </summary>
	public void animatePositionChange(){

		if (oldPosition != newPosition) {
			isAnimationFinished = false;
			// The flag is cleared only when a move starts, and iTween's onComplete sets it back,
			// so equal positions report finished at once.
			iTween.MoveTo(this.gameObject, iTween.Hash("position", newPosition, "time", 0.05f,
													  "easeType", iTween.EaseType.easeOutSine,
													  "onComplete", "animationFinished",
													  "onCompleteTarget", this.gameObject));
		}
		// Treat the target as reached now so a second call without setPosition does nothing.
		oldPosition = newPosition;
	}

    void animationFinished()
    {
        isAnimationFinished = true;
    }
	
	public bool isFinished(){
		return isAnimationFinished;
	}
	
	public void entryAnimation(){
		// Scales up to full width and height but keeps the z scale thin; easeOutBack overshoots
		// slightly before settling.
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 0.1f),"time", 0.4f,
													"easeType", iTween.EaseType.easeOutBack));
	}
}
