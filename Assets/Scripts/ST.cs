/// <summary>
/// Short access to the string table: s() for data texts (names, descriptions; IDs with a block
/// offset such as 1400000 + race) and sys() for system messages. Both read AS_StringTable, whose
/// blocks give the ID ranges; an unknown ID gives an empty string.
/// </summary>
public class ST
{
	public static string s(int id)
	{
		string str;
		if (AS_StringTable.Instance.stringMap != null && AS_StringTable.Instance.stringMap.TryGetValue(id, out str))
		{
			return str;
		}
		return string.Empty;
	}

	public static string sys(int id)
	{
		return s(id);
	}
}
