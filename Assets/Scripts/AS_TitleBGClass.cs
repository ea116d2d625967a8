/*
 * On start, swaps the assigned mesh's main texture for the "TitleBG" texture from an asset bundle
 * in persistent data, but only when the file check returns false.
 */
using UnityEngine;
using System;

public class AS_TitleBGClass : MonoBehaviour {

	public MeshRenderer	meshTitleBG;

	void Start () {
		LoadTitleBG();
	}

	void LoadTitleBG(){
		if(meshTitleBG != null){
			string path = UnityEngine.Application.persistentDataPath + "/Other/TitleBG.unity3d";            
			if(AS_Unity4FileCheckerClass.CheckFile(path) == false){
				try{
					AssetBundle ab = AssetBundle.LoadFromFile(path);
					if(ab != null){
						meshTitleBG.material.mainTexture = ab.LoadAsset<Texture>("TitleBG");
						// Passing false frees the bundle but keeps the already loaded texture, so
						// the material stays textured.
						ab.Unload(false);
					}
				}catch(Exception){
					// Load failures are only logged, and the material keeps its existing texture.
					AS_Log.Error("ERROR: Data Load AssetBundle File: " + path);
				}
			}
		}
	}
}
