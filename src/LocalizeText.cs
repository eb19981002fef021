using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/localize.txt (key, English, Japanese, tab-separated), read once; the
/// language follows Application.systemLanguage. A key that is not in the table comes back as itself.
/// </summary>
public static class LocalizeText {

	private static Dictionary<string, string[]> table;

	public static string Localize(string key)
	{
		if (key == null)
			return string.Empty;
		if (table == null) {
			table = new Dictionary<string, string[]>();
			TextAsset file = Resources.Load("localize") as TextAsset;
			foreach (string line in file.text.Split('\n')) {
				string[] columns = line.TrimEnd('\r').Split('\t');
				if (columns.Length == 3)
					table[columns[0]] = columns;
			}
		}
		string[] texts;
		if (!table.TryGetValue(key, out texts))
			return key;
		return texts[Application.systemLanguage == SystemLanguage.Japanese ? 2 : 1];
	}
}
