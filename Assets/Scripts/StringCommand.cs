using System.Collections.Generic;
using System.Text;

/// <summary>
/// Line breaking of texts for TextMesh labels, which do not wrap by themselves. Widths count a
/// half-width character (ASCII, half-width kana) as 1 and any other character as 2; rich-text
/// tags such as &lt;color=...&gt; take no width. A line limit is given in full-width characters.
/// </summary>
public class StringCommand
{
	/// <summary>
	/// The text broken into lines of at most limit full-width characters.
	/// </summary>
	public static string LimitMultiLine(string text, int limit)
	{
		return string.Join("\n", LimitMultiLineArray(text, limit).ToArray());
	}

	/// <summary>
	/// The text broken into lines of at most limit full-width characters, one list entry a line.
	/// Existing line breaks are kept; a Latin word is moved whole to the next line when it can be.
	/// </summary>
	public static List<string> LimitMultiLineArray(string text, int limit)
	{
		List<string> lines = new List<string>();
		if (string.IsNullOrEmpty(text))
			return lines;
		int max = limit * 2;
		foreach (string para in text.Replace("\r", string.Empty).Split('\n'))
		{
			StringBuilder line = new StringBuilder();
			int width = 0;
			for (int i = 0; i < para.Length; i++)
			{
				int tag = TagLength(para, i);
				if (tag > 0)
				{
					line.Append(para, i, tag);
					i += tag - 1;
					continue;
				}
				char c = para[i];
				int w = CharWidth(c);
				if (width + w > max && width > 0)
				{
					string rest = string.Empty;
					int space = line.ToString().LastIndexOf(' ');
					if (c != ' ' && w == 1 && space > 0)
					{
						rest = line.ToString(space + 1, line.Length - space - 1);
						line.Length = space;
					}
					lines.Add(line.ToString());
					line.Length = 0;
					line.Append(rest);
					width = GetLimit(rest);
					if (c == ' ')
						continue;
				}
				line.Append(c);
				width += w;
			}
			lines.Add(line.ToString());
		}
		return lines;
	}

	/// <summary>
	/// The width of the text (half-width characters count 1, others 2; tags count nothing).
	/// </summary>
	public static int GetLimit(string text)
	{
		int width = 0;
		if (string.IsNullOrEmpty(text))
			return width;
		for (int i = 0; i < text.Length; i++)
		{
			int tag = TagLength(text, i);
			if (tag > 0)
				i += tag - 1;
			else
				width += CharWidth(text[i]);
		}
		return width;
	}

	static int CharWidth(char c)
	{
		return (c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F)) ? 1 : 2;
	}

	// Length of a rich-text colour tag starting at i, or 0 when none starts there.
	static int TagLength(string text, int i)
	{
		if (text[i] != '<')
			return 0;
		if (string.CompareOrdinal(text, i, "<color=", 0, 7) != 0 && string.CompareOrdinal(text, i, "</color>", 0, 8) != 0)
			return 0;
		int end = text.IndexOf('>', i);
		return end < 0 ? 0 : end - i + 1;
	}
}
