// Stands in for the NGUI-style Localization: reads Resources/Localization (CSV, first row KEY,English,...);
// the language is kept in PlayerPrefs "Language" and setting it sends OnLocalize to every loaded object.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set
		{
			PlayerPrefs.SetString("Language", value);
			foreach (GameObject g in Engine.objects.ToArray())
				g.SendMessage("OnLocalize");
		}
	}
	static Dictionary<string, List<string>> table;
	static List<string> header;

	public static string Get(string key)
	{
		if (table == null)
			load();
		List<string> row;
		if (!table.TryGetValue(key, out row))
			return key;
		int column = header.IndexOf(language);
		string value = column > 0 && column < row.Count ? row[column] : "";
		if (value == "" && row.Count > 1)
			value = row[1];
		return value == "" ? key : value;
	}

	static void load()
	{
		table = new Dictionary<string, List<string>>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		string s = asset != null ? asset.text : "";
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= s.Length; i++)
		{
			char c = i < s.Length ? s[i] : '\n';
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"')
					field.Append(s[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(field.ToString());
				field.Clear();
				if (c == '\n')
				{
					if (header == null)
						header = row;
					else if (row[0] != "")
						table[row[0]] = row;
					row = new List<string>();
				}
			}
			else if (c != '\r')
				field.Append(c);
		}
		if (header == null)
			header = new List<string>();
	}
}
