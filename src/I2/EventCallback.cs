/*
 * Stores a target and method name; in play mode only, sends that message with the sender to the
 * target's GameObject, needing no receiver.
 */
using UnityEngine;

namespace I2
{
	[System.Serializable]
	public class EventCallback
	{
		public UnityEngine.MonoBehaviour Target;
		public string			MethodName = string.Empty;
	   
		public void			Execute( Object Sender = null )	{ if (HasCallback() && Application.isPlaying) Target.gameObject.SendMessage( MethodName, Sender, SendMessageOptions.DontRequireReceiver); }
		public bool			HasCallback()					{ return Target!=null && !string.IsNullOrEmpty(MethodName);}
	}
}
