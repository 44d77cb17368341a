/*
 * Picks a language file name from Application.systemLanguage. Chinese and ChineseSimplified share
 * one file, and every other language, Unknown included, falls back to English.
 */
using UnityEngine;

/// <summary>Maps the device's language to a language file name.</summary>
public static class LanguageDetect
{
	public static readonly string englishFile = "English";
	public static readonly string chineseFile = "Chinese";
	public static readonly string japaneseFile = "Japanese";
	public static readonly string koreanFile = "Korean";
	public static readonly string traditionalFile = "ChineseTraditional";

	public static string getLanguageFileFromAutoDetect()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				return chineseFile;
			case SystemLanguage.ChineseTraditional:
				return traditionalFile;
			case SystemLanguage.Japanese:
				return japaneseFile;
			case SystemLanguage.Korean:
				return koreanFile;
			default:
				return englishFile;
		}
	}
}
