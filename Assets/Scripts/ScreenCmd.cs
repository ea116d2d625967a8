using UnityEngine;

/// <summary>
/// Screen size helpers for laying out the UI.
/// </summary>
public class ScreenCmd
{
	// The UI is laid out 1080 units wide; its height follows the screen's shape.
	public const int WidthUI = 1080;

	/// <summary>
	/// The height of the UI area in UI units (1920 on a 9:16 screen).
	/// </summary>
	public static int HightUI()
	{
		return (int)((float)WidthUI * Screen.height / Screen.width);
	}
}
