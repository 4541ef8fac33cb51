using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The supported languages. Every list is indexed like LanguageCodes: entry i of each belongs to
/// LanguageCodes[i]. TextData is a strings CSV with an "id" column and one column per code.
/// </summary>
public class LocalizationSettings : ScriptableObject {
	public List<string> LanguageCodes;
	public List<TextAsset> TextData;
	public List<TMP_FontAsset> PrimaryFonts;
	public List<TMP_FontAsset> SecondaryFonts;
	public List<Sprite> LanguageIcons;
	public List<Sprite> TitleSprites;
}
