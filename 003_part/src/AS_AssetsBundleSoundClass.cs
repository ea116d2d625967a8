using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a voice clip from an asset bundle into voiceClip (null when the load failed).
/// </summary>
public class AS_AssetsBundleSoundClass : MonoBehaviour {

	public AudioClip voiceClip;

	public void Load(string name)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public void LoadWithPath(string path)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public void Reset()
	{
		voiceClip = null;
	}
}
