/*
 * Rebinds SkinnedMeshRenderer bones by name. BonesHolder indexes every transform under its own
 * object by name, and SetBones looks up each requested name to fill a renderer's rootBone and
 * bones. BonesLoader sits on a renderer: get() records the renderer's current bone names and sets
 * AutoSetBones, and a later Start with that flag set hands the stored names to the scene's
 * BonesHolder. The static BonesLoader.SetBones does the same name match by a linear search under
 * any given object, without the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonesHolder:MonoBehaviour
{
    public Transform[] Bones;
    /// <summary>
    /// Keyed by transform name; when names repeat, the last transform in the
    /// GetComponentsInChildren order wins.
    /// </summary>
    Dictionary<string, Transform> dict_bones = new Dictionary<string, Transform>();
    public bool IsInited;

    void Awake()
    {
    }

    void Start()
    {

        Init();
    }

    void Init()
    {

        // Includes inactive children and this object itself.
        Bones = GetComponentsInChildren<Transform>(true);
        dict_bones.Clear();
        foreach (var bone in Bones)
        {
            dict_bones[bone.name] = bone;
        }
        IsInited = true;
    }

    Transform GetBoneTransform(string boneName)
    {
        // A name missing from the dictionary throws KeyNotFoundException rather than returning
        // null.
        return dict_bones[boneName];
    }

    public void SetBones(string rootBone, string[] boneNames, SkinnedMeshRenderer skinnedMeshRenderer)
    {
        // Lets SetBones run before this component's own Start has built the dictionary.
        if (!IsInited)
        {
            Init();
        }

        var bones = skinnedMeshRenderer.bones;
        // The array read from the renderer is reused only when its length already matches the name
        // list; either way the filled array is written back to the renderer at the end.
        if (bones == null || bones.Length != boneNames.Length)
        {
            bones = new Transform[boneNames.Length];
        }

        // A null or empty rootBone leaves the renderer's current root as it is.
        if (!string.IsNullOrEmpty(rootBone))
        {
            skinnedMeshRenderer.rootBone = GetBoneTransform(rootBone);
        }

        for (int i = 0; i < boneNames.Length; i++)
        {
            bones[i] = GetBoneTransform(boneNames[i]);
        }
        skinnedMeshRenderer.bones = bones;
    }
}
  
  
  public class BonesLoader:MonoBehaviour
  {
      public string rootBoneName;
      public string[] bonesNames;
      public GameObject runtimeBonesObj;
      public bool AutoSetBones;
  
      void Start()
      {
          if (AutoSetBones)
        
          {
              // Destroy takes effect at the end of the frame, so set() below still runs and the
              // loader is removed after binding once.
              Destroy(this);
              set();
          }
          else
          {
              get();
          }    
      }

      public void set()
      {
          FindObjectOfType<BonesHolder>().SetBones(rootBoneName, bonesNames, GetComponent<SkinnedMeshRenderer>());
      }

      public string[] get()
      {
          AutoSetBones = true;
          var skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
          if (skinnedMeshRenderer.rootBone != null)
          {
              rootBoneName = skinnedMeshRenderer.rootBone.name;
          }
          var bones = skinnedMeshRenderer.bones;
          bonesNames = new string[bones.Length];
          for (int i = 0; i < bonesNames.Length; i++)
          {
              if (bones[i] != null)
              {
                  bonesNames[i] = bones[i].name;
              }
          }
          return bonesNames;
      }
  
      
      public static void SetBones(string rootBone, string[] boneNames, SkinnedMeshRenderer skinnedMeshRenderer, GameObject rootBoneObj)
      {
          Transform[] bones = new Transform[boneNames.Length];
          Transform[] runtimeBones = rootBoneObj.GetComponentsInChildren<Transform>(true);
          if (!string.IsNullOrEmpty(rootBone))
          {
              foreach (var item in runtimeBones)
              {
                  if (item.name == rootBone)
                  {
                      skinnedMeshRenderer.rootBone = item;
                      break;
                  }
              }
          }
          // The first transform with a matching name wins; a name with no match leaves a null slot
          // in the array.
          for (int i = 0; i < boneNames.Length; i++)
          {
              foreach (var item in runtimeBones)
              {
                  if (item.name == boneNames[i])
                  {
                      bones[i] = item;
                      break;
                  }
              }
          } 

            skinnedMeshRenderer.bones = bones;
        }
    }
