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
	/// Shows the player's current title (its name, string 2500000 + title) again after it changed.
	/// </summary>
	public void ReflechTitle()
	{
		transform.Find("Title").GetComponent<TextMesh>().text = ST.s(2500000 + AS_GlobalData.Instance.playerData.playerTitle);
	}
}
