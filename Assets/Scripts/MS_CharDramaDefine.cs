using System.Collections.Generic;

/// <summary>
/// The dramas of one character.
/// </summary>
public class MS_CharDramaDefine
{
	public List<MS_CharDramaItem> drama = new List<MS_CharDramaItem>();
}
