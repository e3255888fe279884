/*
 * Builds one skinned avatar from a base prefab plus any number of part prefabs. The base is
 * instantiated and kept. Each part is instantiated only long enough to copy its materials, add one
 * combine entry per submesh and map each of its bones by name onto a transform in the base, and is
 * then destroyed. After all parts are processed, the entries are combined into a fresh mesh on the
 * base's own SkinnedMeshRenderer, and the gathered bones and materials are assigned to it. A part
 * that fails to load or lacks a renderer or mesh is logged and skipped. A part bone with no
 * same-named base transform aborts the whole build and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarGenerator
{
	public static GameObject Generate(string strBasePrefab, string[] strElementPrefabs)
	{
		UnityEngine.Object objBase = Resources.Load(strBasePrefab);
		if (objBase == null)
		{
			Debug.LogError("Prefab[" + strBasePrefab + "] is not exist!");
			return null;
		}

		GameObject avatarObj = UnityEngine.Object.Instantiate(objBase) as GameObject;
		if (avatarObj == null)
		{
			Debug.LogError("Can't create charactor base elment from prefab[" + strBasePrefab + "]!");
			return null;
		}

		Transform[] bones = avatarObj.GetComponentsInChildren<Transform>();
		if(bones == null)
		{
			Debug.LogError("Charactor base elment[" + strBasePrefab + "] don't have bones!");
			GameObject.DestroyImmediate(avatarObj);
			return null;
		}

		List<CombineInstance> cis = new List<CombineInstance>();
		List<Material> mats = new List<Material>();
		List<Transform> bs = new List<Transform>();

		foreach(string strElementPrefab in strElementPrefabs)
		{
			// Blank entries are skipped silently, unlike a path that fails to load, which is
			// logged.
			if(strElementPrefab == string.Empty)
			{
				continue;
			}
			UnityEngine.Object obj = Resources.Load(strElementPrefab);
			if (obj == null)
			{
				Debug.LogError("Prefab[" + strElementPrefab + "] is not exist!");
				continue;
			}
			GameObject eleObj = UnityEngine.Object.Instantiate(obj) as GameObject;
			if (eleObj == null)
			{
				Debug.LogError("Can't create charactor sub elment from prefab[" + strElementPrefab + "]!");
				continue;
			}

			SkinnedMeshRenderer skinnedMeshRenderer = eleObj.GetComponentInChildren<SkinnedMeshRenderer>();
			if(skinnedMeshRenderer == null)
			{
				Debug.LogError("Charactor sub elment[" + strElementPrefab + "] don't have skinnedmeshrenderer!");
				GameObject.DestroyImmediate(eleObj);
				continue;
			}

			if(skinnedMeshRenderer.sharedMesh == null)
			{
				Debug.LogError("Charactor sub elment[" + strElementPrefab + "]'s skinnedmeshrenderer don't have shared mesh!");
				GameObject.DestroyImmediate(eleObj);
				continue;
			}

			// Materials, combine entries and bones are appended part by part, so in each list a
			// later part's items follow an earlier part's items.
			mats.AddRange(skinnedMeshRenderer.materials);

			for (int i = 0; i < skinnedMeshRenderer.sharedMesh.subMeshCount; ++i)
			{
				CombineInstance ca = new CombineInstance();
				ca.mesh = skinnedMeshRenderer.sharedMesh;
				ca.subMeshIndex = i;
				cis.Add (ca);
			}

			foreach(Transform bone in skinnedMeshRenderer.bones)
			{
				bool bFind = false;
				foreach(Transform t in bones)
				{
					if(t.name == bone.name)
					{
						bFind = true;
						bs.Add(t);
						break;
					}
				}
				if(!bFind)
				{
					Debug.LogError("Can't Find bone[" + strElementPrefab + ":" + bone.name + "] in " + strBasePrefab + "!");
					GameObject.DestroyImmediate(eleObj);
					GameObject.DestroyImmediate(avatarObj);
					return null;
				}
			}

			// The clone is no longer needed once its mesh reference, materials and bones have been
			// recorded.
			GameObject.DestroyImmediate(eleObj);
		}

		// The renderer must sit on the base's root object, and this is checked only after all
		// parts have been processed.
		SkinnedMeshRenderer avatarSkinnedMeshRenderer = avatarObj.GetComponent<SkinnedMeshRenderer>();
		if (avatarSkinnedMeshRenderer == null)
		{
			Debug.LogError("Can't Find SkinnedMeshRenderer in base element!");
			GameObject.DestroyImmediate(avatarObj);
			return null;
		}
		avatarSkinnedMeshRenderer.sharedMesh = new Mesh();
		// mergeSubMeshes is false, so each combine entry stays its own submesh; useMatrices is
		// false, so part transforms are ignored. Example: parts with 2 and 1 submeshes give a mesh
		// with 3 submeshes.
		avatarSkinnedMeshRenderer.sharedMesh.CombineMeshes(cis.ToArray(), false, false);
		avatarSkinnedMeshRenderer.bones = bs.ToArray();
		avatarSkinnedMeshRenderer.materials = mats.ToArray();

		return avatarObj;
	}
}
