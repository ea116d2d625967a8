using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the drama loaded by MS_DramaTableClass.
/// </summary>
public class MS_DramaClass : MonoBehaviour {

	public static MS_DramaClass instance;

	public static void CreateUI()
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	/// <summary>
	/// onEnd (may be null) runs when the drama has finished.
	/// </summary>
	public void ShowDrama(Action onEnd)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
