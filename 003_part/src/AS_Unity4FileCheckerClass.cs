using UnityEngine;

/// <summary>
/// Checks a downloaded asset bundle file before it is loaded; true means it must not be loaded.
/// </summary>
public class AS_Unity4FileCheckerClass {

	public static bool CheckFile(string path)
	{
		// TODO(shell): returns plainly (no check yet), a throw would break the title screen's Start.
		return false;
	}
}
