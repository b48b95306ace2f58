/*
 * Gives a lazily created single instance on a new hidden GameObject that is not saved, and creates
 * it again whenever the previous one is gone.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CoroutineManager : UnityEngine.MonoBehaviour
	{
		private static CoroutineManager mInstance;

		public static CoroutineManager pInstance
		{
			get
			{
				if (mInstance==null)
				{
					var GO = new GameObject("GoogleTranslation");
					GO.hideFlags|= HideFlags.HideAndDontSave;
					mInstance = GO.AddComponent<CoroutineManager>();
				}
				return mInstance;
			}
		}
	}
}
