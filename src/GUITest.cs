/*
 * Draws two immediate-mode GUI toggles, one text and one texture, keeping their states across
 * frames.
 */
using UnityEngine;

public class GUITest:MonoBehaviour {
	public Texture aTexture;
	bool toggleTxt = false;
	bool toggleImg = false;
	
	void Start () {}
	
	void OnGUI() {
		toggleTxt = GUI.Toggle (new Rect (10,10,100,30), toggleTxt, "A Toggle text");
		toggleImg = GUI.Toggle (new Rect(10,50,50,50), toggleImg, aTexture);
	}
}
