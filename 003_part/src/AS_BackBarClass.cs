using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The back bar at the top of a sub screen: shows the screen's title layer and calls back when
/// back is pressed.
/// </summary>
public class AS_BackBarClass : MonoBehaviour {

	public static void Show(Action onBack, GameObject titleLayer)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public static void Hide()
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
