/*
 * Loads translated strings from CSV text for one language at a time and keeps registered
 * TextMeshPro texts in step. The settings hold parallel lists indexed like LanguageCodes: text
 * data, primary and secondary fonts, icons and title sprites, so one index must mean one language
 * in each. Awake restores the saved language or falls back to English; SetLanguage reloads,
 * refreshes bound texts, saves the choice and swaps font fallbacks. A bound text is filled at once
 * and refreshed until it is unbound or destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class LanguageCode
{
    public static readonly string English = "en";
    public static readonly string French = "fr";
    public static readonly string Italian = "it";
    public static readonly string German = "de";
    public static readonly string Spanish = "es";
    public static readonly string ChineseSimplified = "zh-Hans";
    public static readonly string ChineseTraditional = "zh-Hant";
    public static readonly string Japanese = "jp";
    public static readonly string Thai = "th";
    public static readonly string Russian = "ru";
}

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the TMP extension methods read it, so binding works only after this component
    /// has awoken.
    /// </summary>
    public static LocalizationManager instance;

    [SerializeField] private TMP_FontAsset primaryFontAsset;
    [SerializeField] private TMP_FontAsset secondaryFontAsset;

    [SerializeField]
    private LocalizationSettings m_Settings;

    private string selectedLanguage;
    /// <summary>
    /// One-element lists reused by SetLanguage: slot 0 takes the chosen language's font and the
    /// list becomes the shared asset's fallback.
    /// </summary>
    private List<TMP_FontAsset> primaryFallback = new List<TMP_FontAsset>() { null };
    private List<TMP_FontAsset> secondaryFallback = new List<TMP_FontAsset>() { null };

    private Dictionary<string, string> strings = new Dictionary<string, string>();
    private List<Dictionary<string, string>> languageSelectStrings = new List<Dictionary<string, string>>();

    private class TMPBinding
    {
        public TMP_Text tmp;
        public string id;
        public FontType fontType;
    }

    private List<TMPBinding> bindings = new List<TMPBinding>();
    private List<TMPBinding> invalidBindings = new List<TMPBinding>();

    public List<string> SupportedLanguages { get => m_Settings.LanguageCodes; }

    public string currentLanguage
    {
        get
        {
            // Falls back to the first configured language when none is selected.
            if (selectedLanguage == null)
                selectedLanguage = m_Settings.LanguageCodes[0];

            return selectedLanguage;
        }
    }
    public Sprite currentLanguageGlyph
    {
        get
        {
            // Reads selectedLanguage directly; a null or unknown code makes IndexOf return -1,
            // which maps to the first icon.
            return GetLanguageSprite(selectedLanguage);
        }
    }

    private void Awake()
    {
        instance = this;
        selectedLanguage = PlayerPrefs.GetString("Language");
        if (!string.IsNullOrEmpty(selectedLanguage) && m_Settings.LanguageCodes.IndexOf(selectedLanguage) != -1)
        {
            LoadStrings(selectedLanguage);
        }
        else
        {
            selectedLanguage = LanguageCode.English;
            LoadStrings(selectedLanguage);
        }
    }

    private void LoadStrings(string languageCode)
    {
        strings.Clear();

        var i = m_Settings.LanguageCodes.IndexOf(languageCode);
        if (i < 0)
            i = 0;
        // An unknown code reads the first text file, yet the column is still looked up by that
        // code.
        var lines = CSVReader.Read(m_Settings.TextData[i]);
        var count = lines.Count;
        for (int j = 0; j < count; ++j)
        {
            var row = lines[j];
            var id = (string)row["id"];
            try
            {
                // A row that throws, such as one with a duplicate id that Dictionary.Add rejects,
                // is logged and skipped, so the remaining rows still load.
                strings.Add(id, (string)row[languageCode]);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("LocalizationManager::LoadStringsFromFile id: {0}, msg: {1}", lines[j]["id"], e.ToString());
            }
        }
    }

    public string GetString(string id)
    {
        // Returns null for an unknown id; no key or placeholder is substituted.
        if (strings.TryGetValue(id, out var value))
            return value;
        else
            return null;
    }

    public void SetLanguage(string languageCode)
    {
        if (m_Settings.LanguageCodes.Contains(languageCode))
        {
            // Strings and bound texts are rebuilt only on a real change, but the preference and
            // font fallbacks are written on every accepted call.
            if (selectedLanguage != languageCode)
            {
                selectedLanguage = languageCode;
                LoadStrings(selectedLanguage);
                UpdateBoundStrings();
            }

            PlayerPrefs.SetString("Language", selectedLanguage);
            PlayerPrefs.Save();

            var i = m_Settings.LanguageCodes.IndexOf(selectedLanguage);
            if (i < 0)
                i = 0;
            // Awake does not run this, so font fallbacks apply only after the first SetLanguage
            // call.
            primaryFallback[0] = m_Settings.PrimaryFonts[i];
            primaryFontAsset.fallbackFontAssets = primaryFallback;
            secondaryFallback[0] = m_Settings.SecondaryFonts[i];
            secondaryFontAsset.fallbackFontAssets = secondaryFallback;
        }
        else
        {
            Debug.LogWarningFormat("LocalizationManager::SetLanguage language with code {0} is not supported", languageCode);
        }
    }

    public bool GetLanguageEnabled(string languageCode)
    {
        return m_Settings.LanguageCodes.IndexOf(languageCode) != -1;
    }

    public TMP_FontAsset GetPrimaryFont(string languageCode)
    {
        var i = m_Settings.LanguageCodes.IndexOf(languageCode);
        if (i < 0)
            i = 0;
        return m_Settings.PrimaryFonts[i];
    }

    public TMP_FontAsset GetSecondaryFont(string languageCode)
    {
        var i = m_Settings.LanguageCodes.IndexOf(languageCode);
        if (i < 0)
            i = 0;
        return m_Settings.SecondaryFonts[i];
    }

    public Sprite GetLanguageSprite(string languageCode)
    {
        var i = m_Settings.LanguageCodes.IndexOf(languageCode);
        if (i < 0)
            i = 0;
        return m_Settings.LanguageIcons[i];
    }

    public Sprite GetTitleSprite(string languageCode)
    {
        var i = m_Settings.LanguageCodes.IndexOf(languageCode);
        if (i < 0)
            i = 0;
        return m_Settings.TitleSprites[i];
    }

    public void UpdateStrings()
    {
        UpdateBoundStrings();
    }

    public void Bind(TMP_Text tmp, string id, FontType fontType)
    {
        // Binding the same text twice stores two entries; Unbind removes only the first one found.
        bindings.Add(new TMPBinding() { tmp = tmp, id = id, fontType = fontType });
        tmp.text = GetString(id);

        // Font types other than Primary and Secondary leave the font as it is.
        if (fontType == FontType.Primary)
            tmp.font = GetPrimaryFont(selectedLanguage);
        if (fontType == FontType.Secondary)
            tmp.font = GetSecondaryFont(selectedLanguage);
    }

    public void Unbind(TMP_Text tmp)
    {
        int foundIndex = -1;

        for (int i = 0, count = bindings.Count; i < count; ++i)
        {
            if (bindings[i].tmp == tmp)
            {
                foundIndex = i;
                break;
            }
        }

        if (foundIndex >= 0)
            bindings.RemoveAt(foundIndex);
    }

    void UpdateBoundStrings()
    {
        var count = bindings.Count;
        for (int i = 0; i < count; ++i)
        {
            var binding = bindings[i];
            // Unity's overloaded equality makes a destroyed text equal null; such bindings are
            // gathered and removed after the loop, so the list is not changed while it is being
            // indexed.
            if (binding.tmp != null)
            {
                var newText = GetString(binding.id);
                binding.tmp.text = newText;

                // This is in prep for the Mew Game change.                
                if (binding.id == StringKey.TITLESCENE_01 && Game.instance.gameData.mew.isUnlocked.Value)
                    binding.tmp.text = $"{newText} +";
                
                if (binding.fontType == FontType.Primary)
                    binding.tmp.font = GetPrimaryFont(selectedLanguage);
                if (binding.fontType == FontType.Secondary)
                    binding.tmp.font = GetSecondaryFont(selectedLanguage);
            }
            else
            {
                invalidBindings.Add(binding);
            }
        }

        count = invalidBindings.Count;
        for (int i = 0; i < count; ++i)
        {
            bindings.Remove(invalidBindings[i]);
        }
        invalidBindings.Clear();
    }
}
