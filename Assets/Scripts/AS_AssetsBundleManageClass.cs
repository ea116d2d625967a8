using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads and keeps the character icons from asset bundles (scene object). Bundles are the
/// downloaded files persistentDataPath/&lt;path&gt;.unity3d holding one asset named after the file;
/// art that is not there is taken from Resources (a blank placeholder when absent).
/// </summary>
public class AS_AssetsBundleManageClass : MonoBehaviour {

	public static AS_AssetsBundleManageClass instance;

	// Icons by picture ID; an entry is made when its load starts.
	private Dictionary<int, AssetsBundleObj> icons = new Dictionary<int, AssetsBundleObj>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Starts loading the icon of charID (after resolving a picture alias); the returned object's
	/// Loaded turns true when texture is set. An icon already loaded (or loading) is shared
	/// (every caller passes reload false).
	/// </summary>
	public AssetsBundleObj LoadIconResolvingAlias(int charID, bool reload)
	{
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(charID);
		int picID = (def != null) ? AS_CharacterTable.Instance.ResolveCharFullPicAlias(def) : charID;
		AssetsBundleObj obj;
		if (icons.TryGetValue(picID, out obj))
			return obj;
		obj = new AssetsBundleObj();
		icons[picID] = obj;
		StartCoroutine(LoadIcon(picID, obj));
		return obj;
	}

	IEnumerator LoadIcon(int picID, AssetsBundleObj obj)
	{
		// Bundles load in the background; the tile waits on Loaded.
		yield return null;
		obj.texture = LoadAsset<Texture>(string.Format("CharIcon/Mon_{0:D4}_s", picID));
		obj.Loaded = true;
	}

	/// <summary>
	/// The asset of the bundle persistentDataPath/path.unity3d, else Resources' path; null when
	/// neither has it.
	/// </summary>
	public static T LoadAsset<T>(string path) where T : UnityEngine.Object
	{
		T asset = null;
		string file = Application.persistentDataPath + "/" + path + ".unity3d";
		if (File.Exists(file) && !AS_Unity4FileCheckerClass.CheckFile(file))
		{
			AssetBundle ab = AssetBundle.LoadFromFile(file);
			if (ab != null)
			{
				asset = ab.LoadAsset<T>(Path.GetFileName(path));
				ab.Unload(false);
			}
		}
		if (asset == null)
		{
			asset = Resources.Load(path, typeof(T)) as T;
		}
		return asset;
	}
}
