using UnityEngine;

/// <summary>
/// Swaps the mesh texture every 2 seconds, looping through _screene_texture. The array must not be
/// empty.
/// </summary>
public class ScreenAnimation : MonoBehaviour {

	public Texture[] _screene_texture;

	public MeshRenderer _meshrender;

	private float time_add = 0f;

	private int tag1 = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		time_add += Time.deltaTime;
		if(time_add>=2f)
		{
			// The timer resets to 0, so overshoot is dropped and each frame stays at least 2
			// seconds.
			time_add = 0f;
			_meshrender.material.mainTexture = _screene_texture[tag1];
			tag1++;
			if(tag1>=_screene_texture.Length)
			{
				tag1 = 0;
			}
		}
	}
}
