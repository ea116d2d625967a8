using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The main character list screen.
/// </summary>
public class AS_CharacterListMainClass : MonoBehaviour {

	/// <summary>
	/// A box was tapped; id is the character UID, or the character ID for boxes without one.
	/// </summary>
	public void Selected(int id)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
