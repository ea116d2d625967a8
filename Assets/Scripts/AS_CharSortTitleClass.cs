/*
 * At Start, loads the localized sort-text sprite collection, waits until it is loaded, keeps its
 * data, resets the loader and applies the sprite to the child "Text" if data exists.
 */
using UnityEngine;
using System.Collections;

public class AS_CharSortTitleClass : MonoBehaviour {

	public tk2dSpriteCollectionData CollectionData;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadCollectionData());
	}

	IEnumerator LoadCollectionData()
	{
		AS_AssetsBundleCollectionDataClass loader = AS_AssetsBundleCollectionDataClass.Load(gameObject, AS_Define.GetLocalizationPath() + "/UI/CharSortTextSpriteCollection", true);
		
		while (!loader.Loaded)
		{
			yield return null;
		}
		
		CollectionData = loader.Data;
		loader.Reset();
		
		if (CollectionData != null)
		{
			AS_EditorSetSprite.SetSprite(gameObject, "Text", CollectionData);
		}
	}
}
