/*
 * Caches assets loaded with Resources.Load in one static dictionary keyed by resource path, so
 * repeated requests return the same object. Materials and audio clips get the path prefixes "mat/"
 * and "a/" before lookup, while GetResourceById uses the ID as given. The matching Free methods
 * therefore take the same unprefixed ID. Freeing removes the cache entry and unloads the asset
 * unless it is a GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DAL
{
	/// <summary>
	/// Resource for Prefabs, Not Textures....
	/// </summary>
	public class ResourceMgr
	{
		private static bool s_m_isloaded = false;
		private static Dictionary<string,UnityEngine.Object> s_m_dict = new Dictionary<string, UnityEngine.Object>();

		public static Material GetMaterialById(string resourceId)
		{
			if(string.IsNullOrEmpty(resourceId))
			{
				return null;
			}
			resourceId = "mat/"+resourceId;
			// A cache hit whose object now compares equal to null, as a destroyed Unity object
			// does, falls through to a fresh load.
			if(s_m_dict.ContainsKey(resourceId))
			{
				UnityEngine.Object prefab = s_m_dict[resourceId];
				if(prefab!=null)
				{
					return prefab as Material;
				}
			}
			
			UnityEngine.Material prefabentity = UnityEngine.Resources.Load<UnityEngine.Material>(resourceId);
			// A failed load is not cached, so each later call tries Resources.Load again and
			// returns null until the asset exists.
			if(prefabentity!=null)
			{
				s_m_dict[resourceId]=prefabentity;
			}
			
			return prefabentity;
		}
		
		public static void FreeMaterialById(string resourceId)
		{
			FreeResourceById("mat/"+resourceId);
		}
		
		#region Get Audio Resource
		
		public static AudioClip GetAudioById(string resourceId)
		{
			if(string.IsNullOrEmpty(resourceId))
			{
				return null;
			}
			resourceId = "a/"+resourceId;
			if(s_m_dict.ContainsKey(resourceId))
			{
				Object prefab = s_m_dict[resourceId];
				if(prefab!=null)
				{
					return prefab as AudioClip;
				}
			}
			AudioClip prefabentity = Resources.Load<AudioClip>(resourceId);
			if(prefabentity!=null)
			{
				s_m_dict[resourceId]=prefabentity;
			}
			return prefabentity;
		}
		
		public static void FreeAudioById(string resourceId)
		{
			FreeResourceById("a/"+resourceId);
		}
		
		
		#endregion
		public static GameObject GetResourceById(string resourceId)
		{
			
			if(s_m_dict.ContainsKey(resourceId))
			{
				Object prefab = s_m_dict[resourceId];
				if(prefab!=null)
				{
					return prefab as GameObject;
				}
			}
			GameObject prefabentity = Resources.Load<GameObject>(resourceId);
			if(prefabentity!=null)
			{
				s_m_dict[resourceId]=prefabentity;
			}
			return prefabentity;
		}
		
		private static void UnloadResource(Object obj)
		{
			// A prefab (GameObject) cannot be unloaded on its own; it is only dropped from the cache.
			if(obj!=null && !(obj is GameObject))
			{
				Resources.UnloadAsset(obj);
			}
		}
		
		public static void FreeResourceById(string resourceId)
		{
			if(s_m_dict.ContainsKey(resourceId))
			{
				UnloadResource(s_m_dict[resourceId]);
				s_m_dict.Remove(resourceId);
			}
		}
		
		public static void FreeAllResources()
		{
            foreach (UnityEngine.Object o in s_m_dict.Values)
			{
				UnloadResource(o);
			}
			// Cleared only after the loop, because removing entries while enumerating the
			// dictionary would throw.
			s_m_dict.Clear();
		}
		
		public static int LoadedResourcesCount()
		{
			return s_m_dict.Count;
		}
		
		public static void Load()
		{
			if(s_m_isloaded == false)
			{
				ReLoad();
			}
		}
		
		public static void ReLoad()
		{
			
		}
		
		
	}
}
