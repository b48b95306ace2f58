/*
 * Fades in the scene by drawing a full-screen texture through OnGUI whose alpha falls from 1 to 0
 * over Duration seconds. It removes itself afterwards when AutoDestroy is set. With no texture
 * assigned, a white texture is tinted with BaseColor; a supplied texture is drawn untinted.
 */
using UnityEngine;

/// <summary>
/// Spawned GO can use this script to fade in.
/// </summary>
public class FadeIn : MonoBehaviour
{
	public Texture BackGround;
	public Color BaseColor = Color.black;
	public bool AutoDestroy = true, Done;
	
	public float Duration = 2f;
	
	private float EndTime;

	// Use this for initialization
	void Start ()
	{
		if(BackGround == null)
		{
			BackGround = Texture2D.whiteTexture;
		}
		else
		{
			BaseColor = Color.white;
		}
			StartFadeIn(Duration);
	}
	
	void OnGUI()
	{
		if(Done)
		{
			if(AutoDestroy)
			{
				Destroy(this);
			}
			return;
		}
		
		// Fraction of time remaining: with Duration 2, one second in gives alpha 0.5.
		float LerpVal = (EndTime - Time.time) / Duration;
		
		if(LerpVal <= 0)
		{
			LerpVal = 0;
			Done = true;
		}
		
		GUI.color = new Color(BaseColor.r, BaseColor.g, BaseColor.b, LerpVal);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BackGround);	
	}
	
	public void StartFadeIn(float duration)
	{
		EndTime = Time.time + duration;
		Duration = duration;
		Done = false;
	}

	void OnDestroy()
	{

	}
}
