using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Checks a downloaded asset bundle file before it is loaded; true means it must not be loaded:
/// it was built by Unity 4 (its header is "UnityWeb" or "UnityRaw" rather than Unity 5's
/// "UnityFS"), a format this build does not read.
/// </summary>
public class AS_Unity4FileCheckerClass {

	public static bool CheckFile(string path)
	{
		if (!File.Exists(path))
			return false;
		byte[] head = new byte[8];
		int n;
		using (FileStream fs = File.OpenRead(path))
		{
			n = fs.Read(head, 0, head.Length);
		}
		string sign = Encoding.ASCII.GetString(head, 0, n);
		return sign == "UnityWeb" || sign == "UnityRaw";
	}
}
