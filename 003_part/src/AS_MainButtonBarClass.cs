using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The main menu button bar (scene object). It moves between the main screens: the screen being
/// left hides itself and reports HideComplete, then the bar opens the screen asked for.
/// </summary>
public class AS_MainButtonBarClass : MonoBehaviour {

	public static AS_MainButtonBarClass instance;

	public const string ALCHEMY = "Alchemy";

	// The main screen shown now, and the one to show once the current one has hidden itself.
	public string CurrentScreen = string.Empty;
	private string nextScreen = string.Empty;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Called by a sub screen when its hide animation has finished: the sub screen is dropped and
	/// the screen asked for is shown.
	/// </summary>
	public void HideComplete()
	{
		MS_GiftExchangeMainClass.DestroyUI();
		CurrentScreen = nextScreen;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Leaves the current sub screen for the Alchemy screen (the menu the gift exchange opens from).
	/// </summary>
	public void ToAlchemy()
	{
		nextScreen = ALCHEMY;
		if (MS_GiftExchangeMainClass.instance != null)
			MS_GiftExchangeMainClass.instance.Hide();
		else
			HideComplete();
	}
}
