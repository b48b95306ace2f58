/*
 * On mouse release, sends OnClick to this GameObject's components, needing no receiver.
 */
using UnityEngine;

namespace I2.Loc
{
	public class SimpleButton : MonoBehaviour
	{
		public void OnMouseUp()
		{ 
			gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver );
		}
	}
}
