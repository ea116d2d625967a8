using UnityEngine;
using System.Collections;

/// <summary>
/// A toggle button; sendMessageTarget and SendMessageOnClickMethodName name its click handler.
/// </summary>
public class ButtonBaseClass : MonoBehaviour {

	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	public bool isSelect = false;

	public void SetSelect(bool select, bool b)
	{
		isSelect = select;
		// TODO(shell): the selected look of the button graphic (and what b switches) is not done.
	}
}
