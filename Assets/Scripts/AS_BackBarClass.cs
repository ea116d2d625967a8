using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The back bar at the top of a sub screen: shows the screen's title layer and calls back when
/// back is pressed.
/// </summary>
public class AS_BackBarClass : MonoBehaviour {

	public static AS_BackBarClass instance;

	private Action backCallback;
	private GameObject title;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	static void CreateUI()
	{
		if (instance == null)
		{
			GameObject prefab = Resources.Load("UIPrefabs/BackBarLayer", typeof(GameObject)) as GameObject;
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
			obj.transform.localPosition = prefab.transform.localPosition;
			instance = obj.GetComponent<AS_BackBarClass>();
		}
	}

	/// <summary>
	/// Shows the bar with titleLayer as its title (the previous title is hidden); onBack runs when
	/// the back button is pressed.
	/// </summary>
	public static void Show(Action onBack, GameObject titleLayer)
	{
		CreateUI();
		if (instance.title != null && instance.title != titleLayer)
			instance.title.SetActive(false);
		instance.title = titleLayer;
		if (titleLayer != null)
			titleLayer.SetActive(true);
		instance.backCallback = onBack;
		instance.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		if (instance != null)
		{
			instance.backCallback = null;
			instance.gameObject.SetActive(false);
		}
	}

	// Back button target (wired in the prefab).
	public void BackButton()
	{
		if (backCallback != null)
			backCallback();
	}
}
