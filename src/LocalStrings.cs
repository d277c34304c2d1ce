/*
 * Loads a per-language string table once, on first use of the class, from a text resource named
 * after the system language, and serves lookups from it. Korean systems use ko-KR and all others
 * use en-US. A missing or empty file leaves the table empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class LocalStrings
{
	static string[] spliter = new string[] { "\" = \"" };
	static Dictionary<string, string> table = new Dictionary<string, string>();
	static bool isKorean;

	static LocalStrings()
	{
		string localeName = GetLocaleName();
		string fileName = "LocalStrings/" + localeName;
		isKorean = (localeName == "ko-KR");

		TextAsset textAsset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;

		if (textAsset == null || textAsset.text == null || textAsset.text.Length == 0) {
			Logger.WriteLine("Localization file not exists");
			return;
		}

		StringReader reader = new StringReader(textAsset.text);

		while (true) {
			string line = reader.ReadLine();

			if (line == null) {
				break;
			}

			// Entries look like "KEY" = "Text";. Splitting at most once on the separator gives a
			// key that still holds its opening quote and a text that still holds its closing quote
			// and semicolon.
			string[] pair = line.Split(spliter, 2, StringSplitOptions.RemoveEmptyEntries);

			if (pair == null || pair.Length != 2) {
				continue;
			}

			string key = pair[0];
			string text = pair[1];

			if (key.Length < 2 || text.Length < 1) {
				Logger.WriteLine("wrong localization key = [{0}]", line);
				continue;
			}

			key = key.Substring(1);
			int pos = text.LastIndexOf("\";");

			// Text without a closing terminator continues on the following lines, joined with
			// newlines, until one of them ends it.
			while (pos == -1) {
				string next = reader.ReadLine();
				// End of file ends an entry that lacks its closing terminator.
				if (next == null) {
					pos = text.Length;
					break;
				}
				text = text + "\n" + next;
				pos = text.LastIndexOf("\";");
			}

			text = text.Substring(0, pos);

			// For a repeated key the first entry wins.
			if (table.ContainsKey(key)) {
				Logger.WriteLine("duplicated localization key = [{0}]", line);
				continue;
			}

			table.Add(key, text);
		}

		reader.Close();
	}
	
	public static bool IsKorean
	{
		get {
			return isKorean;
		}
	}

	public static string GetLocaleName()
	{
		string name = Application.systemLanguage.ToString();

		if (name == "Korean") {
			return "ko-KR";
		}
		else {
			return "en-US";
		}
	}

	public static bool ContainsKey(string key)
	{
		return table.ContainsKey(key);
	}
	
	public static string GetText(string key)
	{
		if (table.ContainsKey(key)) {
			return table[key];
		}
		
		Logger.WriteLine("Unknown localization key = {0}", key);
		return "Unknown";
	}
}
