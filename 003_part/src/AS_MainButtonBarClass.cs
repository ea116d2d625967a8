using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The main menu button bar (scene object).
/// </summary>
public class AS_MainButtonBarClass : MonoBehaviour {

	public static AS_MainButtonBarClass instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Called by a sub screen when its hide animation has finished.
	/// </summary>
	public void HideComplete()
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public void ToAlchemy()
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
