using UnityEngine;
using System.Collections;

/// <summary>
/// A character icon button; charID is the character it shows.
/// </summary>
public class AS_EvolveInfoButtonClass : MonoBehaviour {

	public int charID;
}
