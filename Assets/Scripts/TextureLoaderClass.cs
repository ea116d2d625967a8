using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a character picture from the downloaded files; Loaded turns true when done, and texture
/// is null when the picture could not be loaded.
/// </summary>
public class TextureLoaderClass : MonoBehaviour {

	public Texture texture;
	public bool Loaded = false;

	/// <summary>
	/// Starts loading the full picture of charID (CharFull/Mon_####_n); with useAlias the picture
	/// of the character it borrows its art from.
	/// </summary>
	public void CharFull(int charID, bool useAlias)
	{
		Reset();
		int picID = charID;
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(charID);
		if (useAlias && def != null)
			picID = AS_CharacterTable.Instance.ResolveCharFullPicAlias(def);
		StartCoroutine(Load(string.Format("CharFull/Mon_{0:D4}_n", picID)));
	}

	IEnumerator Load(string path)
	{
		yield return null;
		texture = AS_AssetsBundleManageClass.LoadAsset<Texture>(path);
		Loaded = true;
	}

	public void Reset()
	{
		texture = null;
		Loaded = false;
	}
}
