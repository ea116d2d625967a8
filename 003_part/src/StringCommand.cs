using System.Collections.Generic;

/// <summary>
/// Line breaking of texts for TextMesh labels, which do not wrap by themselves.
/// </summary>
public class StringCommand
{
	/// <summary>
	/// The text broken into lines of at most limit width.
	/// </summary>
	public static string LimitMultiLine(string text, int limit)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	/// <summary>
	/// The text broken into lines of at most limit width, one list entry a line.
	/// </summary>
	public static List<string> LimitMultiLineArray(string text, int limit)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	/// <summary>
	/// The width of the text, in the unit of the limits above.
	/// </summary>
	public static int GetLimit(string text)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
