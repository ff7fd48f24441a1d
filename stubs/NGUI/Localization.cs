// Stand-in for NGUI's Localization (NGUI toolkit, not available here): Get(key) looks the key up in
// the Resources text asset "Localization", a CSV with the header "KEY,<language>..." and one
// "key,text..." line per entry (quoted fields may hold commas, doubled quotes and line breaks).
// A key with no entry is returned as is.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

static public class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary;
	static string mLanguage = "English";

	/// <summary>The languages named in the file's header (after KEY).</summary>
	static public string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages ?? new string[0];
		}
	}

	/// <summary>The chosen language; a language the file lacks reads the first column.</summary>
	static public string language
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	static public string Get (string key)
	{
		if (string.IsNullOrEmpty(key)) return key;

		Load();

		string[] values;
		if (mDictionary == null || !mDictionary.TryGetValue(key, out values)) return key;

		int index = System.Array.IndexOf(mLanguages, mLanguage);
		if (index < 0) index = 0;

		return index < values.Length ? values[index] : key;
	}

	static void Load ()
	{
		if (mDictionary != null) return;

		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;

		List<List<string>> rows = ReadCSV(asset.text ?? "");
		if (rows.Count == 0) return;

		List<string> header = rows[0];
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		mDictionary = new Dictionary<string, string[]>();

		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;

			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length; ++i)
				values[i] = i + 1 < row.Count ? row[i + 1] : "";

			mDictionary[row[0]] = values;
		}
	}

	/// <summary>Splits CSV text into rows of fields; blank lines are skipped; "\n" in text becomes a line break (as NGUI's reader does).</summary>
	static List<List<string>> ReadCSV (string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool lineHasContent = false;

		if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];

			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
					else quoted = false;
				}
				else field.Append(c);
				continue;
			}

			switch (c)
			{
				case '"':
					quoted = true;
					lineHasContent = true;
					break;
				case ',':
					row.Add(field.ToString().Replace("\\n", "\n"));
					field.Length = 0;
					lineHasContent = true;
					break;
				case '\r':
					break;
				case '\n':
					if (lineHasContent || field.Length > 0)
					{
						row.Add(field.ToString().Replace("\\n", "\n"));
						rows.Add(row);
					}
					row = new List<string>();
					field.Length = 0;
					lineHasContent = false;
					break;
				default:
					field.Append(c);
					lineHasContent = true;
					break;
			}
		}

		if (lineHasContent || field.Length > 0)
		{
			row.Add(field.ToString().Replace("\\n", "\n"));
			rows.Add(row);
		}
		return rows;
	}
}
