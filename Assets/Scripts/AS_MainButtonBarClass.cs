using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The main menu button bar (scene object). The sub screen being left hides itself and reports
/// HideComplete; the bar is then shown again.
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
	/// Called by a sub screen when its hide animation has finished: the sub screen is dropped and
	/// the bar is shown.
	/// </summary>
	public void HideComplete()
	{
		MS_GiftExchangeMainClass.DestroyUI();
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Leaves the gift exchange for the Alchemy menu it opens from (that screen is not in the tree).
	/// </summary>
	public void ToAlchemy()
	{
		if (MS_GiftExchangeMainClass.instance != null)
			MS_GiftExchangeMainClass.instance.Hide();
		else
			HideComplete();
	}
}
