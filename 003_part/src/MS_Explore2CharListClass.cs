using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Character picker of the exploration screen.
/// </summary>
public class MS_Explore2CharListClass : MonoBehaviour {

	public void SelectChar(int charUID, int charID, int level)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
