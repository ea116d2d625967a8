using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Loads and keeps the character icons from asset bundles.
/// </summary>
public class AS_AssetsBundleManageClass : MonoBehaviour {

	public static AS_AssetsBundleManageClass instance;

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
	/// Loaded turns true when texture is set.
	/// </summary>
	public AssetsBundleObj LoadIconResolvingAlias(int charID, bool b)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
