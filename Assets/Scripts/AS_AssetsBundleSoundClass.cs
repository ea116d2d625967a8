using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a sound clip from an asset bundle into voiceClip (null when the load failed); the load
/// is done before the call returns.
/// </summary>
public class AS_AssetsBundleSoundClass : MonoBehaviour {

	public AudioClip voiceClip;

	/// <summary>
	/// A sound effect by name (Sound/&lt;name&gt;).
	/// </summary>
	public void Load(string name)
	{
		LoadWithPath("Sound/" + name);
	}

	/// <summary>
	/// A clip by its path under the downloaded files (a voice line, e.g. Voice/&lt;name&gt;).
	/// </summary>
	public void LoadWithPath(string path)
	{
		voiceClip = AS_AssetsBundleManageClass.LoadAsset<AudioClip>(path);
	}

	public void Reset()
	{
		voiceClip = null;
	}
}
