using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Character picker of the exploration screen; it keeps the character picked last.
/// </summary>
public class MS_Explore2CharListClass : MonoBehaviour {

	public int SelectUID;
	public int SelectID;
	public int SelectLevel;

	public void SelectChar(int charUID, int charID, int level)
	{
		SelectUID = charUID;
		SelectID = charID;
		SelectLevel = level;
	}
}
