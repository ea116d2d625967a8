using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the first string ID of a screen's texts; the screen reads its strings as offsets from it.
/// </summary>
public class UITextMeshClass : MonoBehaviour {

	public int StartID;

	public int GetStartID()
	{
		return StartID;
	}
}
