using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// A modal message box; the yes/no callbacks run when the matching button is pressed.
/// </summary>
public class AS_MessageDialogClass : MonoBehaviour {

	public static AS_MessageDialogClass instance;

	private Action yesCallback;
	private Action noCallback;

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
			GameObject prefab = Resources.Load("UIPrefabs/MessageDialogLayer", typeof(GameObject)) as GameObject;
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
			obj.transform.localPosition = prefab.transform.localPosition;
			instance = obj.GetComponent<AS_MessageDialogClass>();
		}
	}

	/// <summary>
	/// okOnly true shows one OK button (a notice); false shows Yes and No (a question).
	/// </summary>
	public static void Show(string msg, Action yes = null, Action no = null, bool okOnly = true)
	{
		CreateUI();
		instance.transform.Find("OKButton").gameObject.SetActive(okOnly);
		instance.transform.Find("YesButton").gameObject.SetActive(!okOnly);
		instance.transform.Find("NoButton").gameObject.SetActive(!okOnly);
		instance.yesCallback = yes;
		instance.noCallback = no;
		instance.transform.Find("Text").GetComponent<tk2dTextMesh>().text = msg;
		instance.gameObject.SetActive(true);
	}

	public static void Show(string msg, Vector3 pos, Action yes = null, Action no = null, bool okOnly = true)
	{
		Show(msg, yes, no, okOnly);
		instance.transform.localPosition = pos;
	}

	public bool IsEnable()
	{
		return gameObject.activeSelf;
	}

	// Button targets (wired in the prefab; the OK button is wired to YesButton).
	public void YesButton()
	{
		gameObject.SetActive(false);
		if (yesCallback != null)
			yesCallback();
	}

	public void NoButton()
	{
		gameObject.SetActive(false);
		if (noCallback != null)
			noCallback();
	}
}
