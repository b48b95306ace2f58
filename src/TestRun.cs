/*
 * Toggles a sprite animation each time the object tagged Player is clicked.
 */
using UnityEngine;


public class TestRun : MonoBehaviour {
	/// <summary>
	/// Starts false, so the first click starts the animation.
	/// </summary>
	private bool isAnimation;
	private GameObject sprite;
	// Use this for initialization
	void Start () {
	
		GameObject run = GameObject.FindGameObjectWithTag ("Player");
		UIEventListener.Get (run).onClick = playClick;
		sprite = GameObject.Find ("RunnerSprite");
	}

	void playClick( GameObject button){

		if (isAnimation) {
			isAnimation=false;
			// Stopping removes the animation component and shows the first sprite in the atlas.
			Destroy(sprite.GetComponent<UISpriteAnimation>());
			UISprite s=sprite.GetComponent<UISprite>();
			s.spriteName=s.atlas.spriteList[0].name;

		} else {
			Debug.Log ("----11111");
			isAnimation=true;
			UISpriteAnimation s=sprite.AddComponent<UISpriteAnimation>();
			// Starting adds a fresh animation component at 20 frames per second.
			s.framesPerSecond=20;

		}
	}
}
