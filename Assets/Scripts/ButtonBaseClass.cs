using UnityEngine;
using System.Collections;

/// <summary>
/// A toggle button; sendMessageTarget and SendMessageOnClickMethodName name its click handler.
/// The selected look is the child "ButtonGraphic/Select" (a check mark) plus full colour; an
/// unselected button is greyed.
/// </summary>
public class ButtonBaseClass : MonoBehaviour {

	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	public bool isSelect = false;

	/// <summary>
	/// Sets the state and its look (every caller passes show true).
	/// </summary>
	public void SetSelect(bool select, bool show)
	{
		isSelect = select;
		Transform graphic = transform.Find("ButtonGraphic");
		graphic.Find("Select").gameObject.SetActive(select);
		float v = select ? 1f : 0.4f;
		graphic.GetComponent<tk2dSprite>().color = new Color(v, v, v, 1f);
	}
}
