using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads a tk2d sprite collection (the prefab holding it) from an asset bundle, else from
/// Resources; Loaded turns true when done, and Data is null when neither has it.
/// </summary>
public class AS_AssetsBundleCollectionDataClass : MonoBehaviour {

	public tk2dSpriteCollectionData Data;
	public bool Loaded = false;

	// Collections loaded with keep, by path: shared ones (common texts) are read once.
	static Dictionary<string, tk2dSpriteCollectionData> kept = new Dictionary<string, tk2dSpriteCollectionData>();

	/// <summary>
	/// Starts loading the collection at path with a loader component on owner; keep holds it for
	/// later loads of the same path.
	/// </summary>
	public static AS_AssetsBundleCollectionDataClass Load(GameObject owner, string path, bool keep = false)
	{
		AS_AssetsBundleCollectionDataClass loader = owner.GetComponent<AS_AssetsBundleCollectionDataClass>();
		if (loader == null)
		{
			loader = owner.AddComponent<AS_AssetsBundleCollectionDataClass>();
		}
		loader.Reset();
		loader.StartCoroutine(loader.LoadCollection(path, keep));
		return loader;
	}

	IEnumerator LoadCollection(string path, bool keep)
	{
		tk2dSpriteCollectionData data;
		if (kept.TryGetValue(path, out data) && data != null)
		{
			Data = data;
			Loaded = true;
			yield break;
		}
		yield return null;
		GameObject obj = AS_AssetsBundleManageClass.LoadAsset<GameObject>(path);
		if (obj != null)
			data = obj.GetComponent<tk2dSpriteCollectionData>();
		if (keep)
			kept[path] = data;
		Data = data;
		Loaded = true;
	}

	/// <summary>
	/// Drops the loaded data so the loader can be used again.
	/// </summary>
	public void Reset()
	{
		Data = null;
		Loaded = false;
	}
}
