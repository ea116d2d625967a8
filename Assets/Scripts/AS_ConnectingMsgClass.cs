using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The "connecting" overlay shown while a server request is in flight, and the reconnect prompt
/// after a timeout or a bad reply.
/// </summary>
public class AS_ConnectingMsgClass : MonoBehaviour {

	public static AS_ConnectingMsgClass instance;

	private bool connecting = false;
	private Action retryCallback;
	private Action cancelCallback;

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
			GameObject prefab = Resources.Load("UIPrefabs/ConnectingMsgLayer", typeof(GameObject)) as GameObject;
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
			obj.transform.localPosition = prefab.transform.localPosition;
			instance = obj.GetComponent<AS_ConnectingMsgClass>();
		}
	}

	public static void Show()
	{
		CreateUI();
		instance.connecting = true;
		instance.gameObject.SetActive(true);
		instance.transform.Find("ReConnect").gameObject.SetActive(false);
	}

	public static void hide()
	{
		if (instance != null)
		{
			instance.connecting = false;
			instance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Asks the player to retry; retry runs the request again, cancel (may be null) gives up.
	/// The overlay stays up (IsConnection true) until one of them is chosen.
	/// </summary>
	public static void ReConnecting(Action retry, Action cancel = null)
	{
		Show();
		instance.retryCallback = retry;
		instance.cancelCallback = cancel;
		Transform prompt = instance.transform.Find("ReConnect");
		prompt.Find("CancelButton").gameObject.SetActive(cancel != null);
		prompt.gameObject.SetActive(true);
	}

	// Retry button of the prompt: the same request is sent again, under the same sequence number.
	public void RetryButton()
	{
		Action retry = retryCallback;
		retryCallback = null;
		cancelCallback = null;
		transform.Find("ReConnect").gameObject.SetActive(false);
		if (retry != null)
			retry();
	}

	public void CancelButton()
	{
		Action cancel = cancelCallback;
		retryCallback = null;
		cancelCallback = null;
		hide();
		if (cancel != null)
			cancel();
	}

	public bool IsConnection()
	{
		return connecting;
	}
}
