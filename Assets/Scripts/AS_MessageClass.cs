/*
 * Shows one message line and hides it again after ShowTime seconds. The line sits in a layer built
 * on first use from a prefab under the main UI anchor. Show creates or reuses that layer, sets the
 * text, activates it and restarts the HideLater coroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A short message line that hides itself after a few seconds.
/// </summary>
public class AS_MessageClass : MonoBehaviour {

	public static AS_MessageClass instance;

	public float ShowTime = 2f;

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
			GameObject prefab = Resources.Load("UIPrefabs/MessageLayer", typeof(GameObject)) as GameObject;
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
			obj.transform.localPosition = prefab.transform.localPosition;
			instance = obj.GetComponent<AS_MessageClass>();
		}
	}

	public static void Show(string msg)
	{
		CreateUI();
		instance.transform.Find("Text").GetComponent<tk2dTextMesh>().text = msg;
		// Activated before the coroutine starts, because Unity does not start coroutines on an
		// inactive object.
		instance.gameObject.SetActive(true);
		// A newer message restarts the timer.
		instance.StopCoroutine("HideLater");
		instance.StartCoroutine("HideLater");
	}

	public static void ShowSys(int id)
	{
		Show(ST.sys(id));
	}

	IEnumerator HideLater()
	{
		yield return new WaitForSeconds(ShowTime);
		gameObject.SetActive(false);
	}
}
