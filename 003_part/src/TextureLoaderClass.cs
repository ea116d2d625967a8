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
	/// Starts loading the full picture of charID.
	/// </summary>
	public void CharFull(int charID, bool b)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public void Reset()
	{
		texture = null;
		Loaded = false;
	}
}
