using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the character list screens: owns the sprite collections its boxes and sort menu use.
/// </summary>
public class AS_CharacterListBaseClass : MonoBehaviour {

	public tk2dSpriteCollectionData BaseCollectionData;
	public tk2dSpriteCollectionData RaceSpriteCollection;
	public tk2dSpriteCollectionData TypeCollectionData;
	public GameObject SortTitle;

	/// <summary>
	/// A box was tapped; id is the character UID, or the character ID for boxes without one.
	/// </summary>
	public void Selected(int id)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public void UpdateCharListBySort()
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
