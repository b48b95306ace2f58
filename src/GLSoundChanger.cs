/*
 * Shortens a sample buffer in place, keeping four of five samples, which raises pitch on replay.
 */
using UnityEngine;

//声音变调器
public class GLSoundChanger : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	public static int		ChangeVoice(float[] d,int frequency)
	{
		int		i;
		
		for(i=0;i<d.Length*4/5;i++)
		{
			d[i]=d[i*5/4];
		}
		return i;
	}
	
}
