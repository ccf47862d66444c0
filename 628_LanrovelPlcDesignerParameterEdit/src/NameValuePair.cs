/*
 * Splits attribute text such as a=1, b='x,y' into name/value pairs at commas and equals signs that
 * lie outside single or double quotes, and strips matching outer quotes from a value on request.
 */
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin;

internal class NameValuePair
{
	public string Name { get; set; }

	public string Value { get; set; }

	/// <summary>
	/// A segment without '=' becomes a pair with only Name set, so "flag, a=1" gives (flag, null)
	/// and (a, 1). Quotes stay in the value. A pair ending at a comma is added even when empty,
	/// while the trailing segment is added only if its name is not empty.
	/// </summary>
	public static List<NameValuePair> SplitAttributeValues(string content)
	{
		List<NameValuePair> list = new List<NameValuePair>();
		char[] chars = content.ToCharArray();
		int length = chars.Length;
		bool inQuotes = false;
		int start = 0;
		char quoteChar = '\0';
		NameValuePair nameValuePair = new NameValuePair();
		int i;
		for (i = 0; i < length; i++)
		{
			char current = chars[i];
			if (current == ',')
			{
				if (inQuotes)
				{
					continue;
				}
				if (nameValuePair.Name == null || nameValuePair.Name == string.Empty)
				{
					nameValuePair.Name = new string(chars, start, i - start).Trim();
				}
				else
				{
					nameValuePair.Value = new string(chars, start, i - start).Trim();
				}
				start = i + 1;
				list.Add(nameValuePair);
				nameValuePair = new NameValuePair();
				continue;
			}
			if (current == '=')
			{
				if (inQuotes)
				{
					continue;
				}
				nameValuePair.Name = new string(chars, start, i - start).Trim();
				start = i + 1;
				continue;
			}
			switch (current)
			{
			case '"':
				if (!inQuotes)
				{
					inQuotes = true;
					quoteChar = '"';
				}
				else if (quoteChar == '"')
				{
					inQuotes = false;
				}
				break;
			case '\'':
				if (!inQuotes)
				{
					inQuotes = true;
					quoteChar = '\'';
				}
				else if (quoteChar == '\'')
				{
					inQuotes = false;
				}
				break;
			}
		}
		if (i != start)
		{
			if (nameValuePair.Name == null || nameValuePair.Name == string.Empty)
			{
				nameValuePair.Name = new string(chars, start, i - start).Trim();
			}
			else
			{
				nameValuePair.Value = new string(chars, start, i - start).Trim();
			}
			if (nameValuePair.Name != string.Empty)
			{
				list.Add(nameValuePair);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the inner text only when the first and last characters are the same quote mark;
	/// otherwise, including null or one-character input, it returns null. "'x'" gives x, and "''"
	/// gives an empty string.
	/// </summary>
	public static string? RemoveStringMarks(string text)
	{
		if (text == null || text.Length < 2)
		{
			return null;
		}
		if ((text[0] == '"' || text[0] == '\'') && text[0] == text[text.Length - 1])
		{
			return text.Substring(1, text.Length - 2);
		}
		return null;
	}
}
