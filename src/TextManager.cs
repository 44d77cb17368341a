using System.Collections.Generic;
using UnityEngine;

/// <summary>The game's texts from the language file (KEY=text lines), read once.</summary>
public static class TextManager
{
	private static Dictionary<string, string> texts;

	/// <summary>The text of the key, or the key itself when the file has none.</summary>
	public static string GetText(string key)
	{
		if (texts == null)
		{
			texts = ReadTexts();
		}
		return texts.TryGetValue(key, out string text) ? text : key;
	}

	private static Dictionary<string, string> ReadTexts()
	{
		TextAsset file = Resources.Load("Languages/" + LanguageDetect.getLanguageFileFromAutoDetect(), typeof(TextAsset)) as TextAsset;
		if (file == null)
		{
			file = Resources.Load("Languages/" + LanguageDetect.englishFile, typeof(TextAsset)) as TextAsset;
		}

		Dictionary<string, string> read = new Dictionary<string, string>();
		foreach (string line in file.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				read[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		return read;
	}
}
