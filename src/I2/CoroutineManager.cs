using UnityEngine;
using System.Collections;
using I2.Loc;

namespace I2
{
	/// <summary>
	/// Allows the start of coroutines from utility functions and classes that don't inherit form monobehavior
	/// </summary>
	public class CoroutineManager : UnityEngine.MonoBehaviour
	{
		private static CoroutineManager mInstance;

		/// <summary>
		/// Creates one hidden host on first use. DontDestroyOnLoad is only valid in play mode, so
		/// calls made in the editor skip it.
		/// </summary>
		public static UnityEngine.Coroutine Start(IEnumerator coroutine)
		{
			if (mInstance==null)
			{
				var GO = new GameObject("_Coroutiner");
				GO.hideFlags |= HideFlags.HideAndDontSave;
				mInstance = GO.AddComponent<CoroutineManager>();
				if (UnityEngine.Application.isPlaying)
					DontDestroyOnLoad(GO);
			}
			return mInstance.StartCoroutine(coroutine);
		}
	}
}
