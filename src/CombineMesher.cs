/*
 * Merges meshes under an object into one. CobminTest bakes every child MeshFilter into this
 * object's MeshFilter with world matrices, keeping one submesh per source and collecting source
 * materials in renderer order. Combine merges every SkinnedMeshRenderer under a root into one
 * skinned mesh on the root: it concatenates bone weights with offset indexes, bind poses and
 * name-matched bones, packs each source's main texture into one atlas, and remaps the concatenated
 * UVs into each source's atlas rect. Sources are deactivated in the first path and destroyed in
 * the second.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
public class CombineMesher : MonoBehaviour {

  void Start()
  {
      CobminTest();
  }

 

  public void CobminTest()
  {
      Renderer[] renders = GetComponentsInChildren<Renderer>();
      Material[] materials = new Material[renders.Length];
      for (int i = 0; i < renders.Length; i++)
      {
          materials[i] = renders[i].sharedMaterial;
      }
      // Includes this object's own MeshFilter, which RequireComponent guarantees, so the loop also
      // deactivates this object; it is reactivated after the combine.
      MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
      print(filters.Length);
           CombineInstance[] combine = new CombineInstance[filters.Length];
   
           for (int i = 0; i < filters.Length; i++)
           {
               print(filters[i].gameObject.name);
               combine[i].mesh = filters[i].sharedMesh;
               combine[i].transform = filters[i].transform.localToWorldMatrix;
               filters[i].gameObject.SetActive(false);
           }


           transform.GetComponent<MeshFilter>().mesh = new Mesh();
           // mergeSubMeshes false keeps one submesh per source, so sharedMaterials can give each
           // its own material.
           transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, false);

           transform.gameObject.SetActive(true);
           transform.GetComponent<Renderer>().sharedMaterials = materials;
       

      

  }
  public Transform Combine(Transform root)
  {

      float startTime = Time.realtimeSinceStartup;

      List<CombineInstance> combineInstances = new List<CombineInstance>();
      Material material = null;

      List<Transform> bones = new List<Transform>();
      List<BoneWeight> boneWeights = new List<BoneWeight>();
      List<Matrix4x4> bindposes = new List<Matrix4x4>();

      Transform[] all_bones =root.GetComponentsInChildren<Transform>();


      //获得所有贴图的大小
      List<Texture2D> textures = new List<Texture2D>();
      //总贴图宽度
      int textureWidth = 0;
      //总贴图高度
      int textureHeight = 0;

      //记录所有子物体的uv
      int totalUVLength = 0;
      List<Vector2[]> uvs = new List<Vector2[]>();
  

      foreach (SkinnedMeshRenderer meshRenderer in root.GetComponentsInChildren<SkinnedMeshRenderer>())
      {
          if (material == null)
          {
              // Only the first renderer's material is copied; the copy later receives the atlas as
              // its main texture, so the source material asset is not modified.
              material = Instantiate(meshRenderer.sharedMaterial) as Material;//必须Instantiate
          }
          //依次合并所有子物体的网格信息
          for (int i = 0; i < meshRenderer.sharedMesh.subMeshCount; i++)
          {
              CombineInstance ci = new CombineInstance();
              ci.mesh = meshRenderer.sharedMesh;
              // One instance per submesh; no transform is set because CombineMeshes below runs
              // with useMatrices false, keeping vertices in mesh-local space.
              ci.subMeshIndex = i;
              combineInstances.Add(ci);
          }
         

           

          //记录所有子物体的uv

          uvs.Add(meshRenderer.sharedMesh.uv);
          totalUVLength += meshRenderer.sharedMesh.uv.Length;

          //记录贴图信息
          if (meshRenderer.sharedMaterial.mainTexture != null)
          {
              textures.Add(meshRenderer.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D);
              textureWidth += meshRenderer.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
              textureHeight += meshRenderer.GetComponent<Renderer>().sharedMaterial.mainTexture.height;
          }
          else
          {
              // A child without a texture takes a white patch, so the rects stay one per uv list.
              textures.Add(Texture2D.whiteTexture);
          }

          // This mesh's bone indexes are offset past the bones already listed, and its bind poses
          // follow theirs.
          foreach (BoneWeight weight in meshRenderer.sharedMesh.boneWeights)
          {
              BoneWeight bw = weight;
              bw.boneIndex0 += bones.Count;
              bw.boneIndex1 += bones.Count;
              bw.boneIndex2 += bones.Count;
              bw.boneIndex3 += bones.Count;
              boneWeights.Add(bw);
          }
          bindposes.AddRange(meshRenderer.sharedMesh.bindposes);


          // Each renderer bone is matched by name to the first transform under root; the weight
          // offsets above assume one match per bone.
          foreach (Transform item1 in meshRenderer.bones)
          {
              foreach (Transform item2 in all_bones)
              {
                  if (item2.name != item1.name)
                  {
                      continue;
                  }
                  bones.Add(item2);
                  break;
              }
             
          }

          // Destroy is deferred to the end of the frame, so all_bones and the meshes read above
          // stay usable for the rest of this method.
          Destroy(meshRenderer.gameObject);
      }



      //生成合并后的mesh
      SkinnedMeshRenderer tempMesh = root.gameObject.GetComponent<SkinnedMeshRenderer>();
      if (!tempMesh)
      {
          tempMesh= root.gameObject.AddComponent<SkinnedMeshRenderer>();

      }

      tempMesh.sharedMesh = new Mesh();
      // mergeSubMeshes true yields a single submesh, which the one material covers.
      tempMesh.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, false);

      tempMesh.bones = bones.ToArray();
      tempMesh.sharedMesh.boneWeights = boneWeights.ToArray();
      tempMesh.sharedMesh.bindposes = bindposes.ToArray();

      tempMesh.material = material;




      //把子物体上的贴图合并为一张Texture

      Texture2D combinedTexture = new Texture2D(1024, 512);
      // PackTextures resizes the texture as needed and returns one normalized rect per input
      // texture in input order, so rect i belongs to uvs[i].
      Rect[] uvInSubTextureUV = combinedTexture.PackTextures(textures.ToArray(), 0);




      //将合并后的mesh的uv根据贴图合并规则偏移一下
      Vector2[] combineUVs = new Vector2[totalUVLength];
      {
          int count = 0;
          for (int i = 0; i < uvs.Count; i++)
          {
              foreach (var uv in uvs[i])
              {
                  // Maps a source uv into its rect: with xMin 0.5, xMax 1 and uv.x 0.5 the result
                  // is 0.75.
                  combineUVs[count].x = Mathf.Lerp(uvInSubTextureUV[i].xMin, uvInSubTextureUV[i].xMax, uv.x);
                  combineUVs[count].y = Mathf.Lerp(uvInSubTextureUV[i].yMin, uvInSubTextureUV[i].yMax, uv.y);
                  count++;
              }
          }
      }
      //重设材质
      tempMesh.material.mainTexture = combinedTexture;
      //赋值新的uv
      tempMesh.sharedMesh.uv = combineUVs;

      


      // Elapsed real time, converted from seconds to milliseconds.
      Debug.Log("combine meshes takes : " + ((Time.realtimeSinceStartup - startTime) * 1000f) + " ms");

      return root;
  }
}
