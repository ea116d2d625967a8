using UnityEngine;
using System.Collections;

/// <summary>
/// An effect on a character box overlay (the party mark).
/// </summary>
public class UIEffectA : MonoBehaviour {

	/// <summary>
	/// Restarts the effect; called each time the box is set up.
	/// </summary>
	public void Reset()
	{
		// TODO(shell): returns plainly, a throw would break every character box's setup.
	}
}
