using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The player info header (scene object).
/// </summary>
public class AS_PlayerInfoClass : MonoBehaviour {

	public static AS_PlayerInfoClass instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Shows the player's current title again after it changed.
	/// </summary>
	public void ReflechTitle()
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
