using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the drama loaded by MS_DramaTableClass, one line a tap; the layer goes away after the
/// last line.
/// </summary>
public class MS_DramaClass : MonoBehaviour {

	public static MS_DramaClass instance;

	private int line;
	private Action endCallback;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static void CreateUI()
	{
		if (instance == null)
		{
			GameObject prefab = Resources.Load("UIPrefabs/DramaLayer", typeof(GameObject)) as GameObject;
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
			obj.transform.localPosition = prefab.transform.localPosition;
			instance = obj.GetComponent<MS_DramaClass>();
		}
	}

	/// <summary>
	/// onEnd (may be null) runs when the drama has finished.
	/// </summary>
	public void ShowDrama(Action onEnd)
	{
		endCallback = onEnd;
		line = 0;
		gameObject.SetActive(true);
		ShowLine();
	}

	// Tap target (wired in the prefab): the next line, or the end.
	public void NextButton()
	{
		line++;
		if (line < MS_DramaTableClass.instance.text.Count)
		{
			ShowLine();
			return;
		}
		Action onEnd = endCallback;
		endCallback = null;
		Destroy(gameObject);
		if (onEnd != null)
			onEnd();
	}

	void ShowLine()
	{
		MS_DramaTableClass table = MS_DramaTableClass.instance;
		transform.Find("Name").GetComponent<TextMesh>().text = (line < table.speaker.Count) ? table.speaker[line] : string.Empty;
		transform.Find("Text").GetComponent<TextMesh>().text = (line < table.text.Count) ? table.text[line] : string.Empty;
	}
}
