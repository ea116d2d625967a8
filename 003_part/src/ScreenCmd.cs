/// <summary>
/// Screen size helpers for laying out the UI.
/// </summary>
public class ScreenCmd
{
	/// <summary>
	/// The height of the UI area in UI units.
	/// </summary>
	public static int HightUI()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
