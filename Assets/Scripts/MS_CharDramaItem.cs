/// <summary>
/// One drama of a character; drama is the name MS_DramaTableClass.LoadDrama takes.
/// </summary>
public class MS_CharDramaItem
{
	public string drama = string.Empty;
}
