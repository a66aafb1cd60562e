using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The language table (Resources/Lang.txt): a header line, then lines of key, English, Burmese
/// and Thai separated by tabs; "\n" in a value is a line break. A missing key gives the key.
/// </summary>
public class Lang
{
	private static Lang instance;

	public static Lang Instance
	{
		get
		{
			if (instance == null) instance = new Lang();
			return instance;
		}
	}

	private Dictionary<string, string> table;

	/// <summary>
	/// Reads the column of CFG.WhereLanguage.
	/// </summary>
	public void ReadTable()
	{
		table = new Dictionary<string, string>();
		int column = 1 + (int)CFG.WhereLanguage;
		string[] lines = Resources.Load<TextAsset>("Lang").text.Split('\n');
		for (int i = 1; i < lines.Length; i++)
		{
			string[] cells = lines[i].TrimEnd('\r').Split('\t');
			if (cells.Length > column)
			{
				table[cells[0]] = cells[column].Replace("\\n", "\n");
			}
		}
	}

	public string getValue(string key)
	{
		if (table == null) ReadTable();

		string value;
		if (table.TryGetValue(key, out value)) return value;
		return key;
	}
}
