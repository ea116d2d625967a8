using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a tk2d sprite collection from an asset bundle; Loaded turns true when done, and Data is
/// null when the collection could not be loaded.
/// </summary>
public class AS_AssetsBundleCollectionDataClass : MonoBehaviour {

	public tk2dSpriteCollectionData Data;
	public bool Loaded = false;

	/// <summary>
	/// Starts loading the collection at path with a loader component on owner.
	/// </summary>
	public static AS_AssetsBundleCollectionDataClass Load(GameObject owner, string path, bool b = false)
	{
		AS_AssetsBundleCollectionDataClass loader = owner.GetComponent<AS_AssetsBundleCollectionDataClass>();
		if (loader == null)
		{
			loader = owner.AddComponent<AS_AssetsBundleCollectionDataClass>();
		}
		loader.Data = null;
		// TODO(shell): no bundle is read yet; the loader reports done with no data, so screens
		// opening at Start keep their default sprites.
		loader.Loaded = true;
		return loader;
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
