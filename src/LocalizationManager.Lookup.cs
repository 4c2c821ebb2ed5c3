using System.Linq;
using UnityEngine;

/// <summary>
/// The game's language: the device's, or override_system_language with override_language set.
/// The texts come from that language's file; a language with no file falls back to English.
/// </summary>
public partial class LocalizationManager
{
    public static LocalizationManager instance;

    void Awake()
    {
        instance = this;

        var system_language = override_language ? override_system_language : Application.systemLanguage;
        var asset = LoadTexts(system_language) ?? LoadTexts(SystemLanguage.English);
        localized_text = JsonUtility.FromJson<LocalizedText>(asset.text);
    }

    TextAsset LoadTexts(SystemLanguage system_language)
    {
        language = languages.FirstOrDefault(l => l.language == system_language);
        return language == null ? null : Resources.Load<TextAsset>(language.file);
    }

    /// <summary>
    /// The text with that id in the game's language; the id itself where the file lacks it.
    /// </summary>
    public string GetText(string id)
    {
        var item = localized_text.items.FirstOrDefault(i => i.key == id);
        return item == null ? id : item.value;
    }
}

[System.Serializable]
public class LanguageDTO
{
    public SystemLanguage language;
    // The texts' file in Resources.
    public string file;
}

/// <summary>
/// The contents of a language file.
/// </summary>
[System.Serializable]
public class LocalizedText
{
    [System.Serializable]
    public class ItemDTO
    {
        public string key;
        public string value;
    }

    public ItemDTO[] items;
}

/// <summary>
/// Shows a field in the Inspector only while the named bool field is set. It has no effect while the
/// game runs.
/// </summary>
public class ConditionalHideAttribute : PropertyAttribute
{
    public string conditional_field;
    public bool hide_in_inspector;

    public ConditionalHideAttribute(string conditional_field, bool hide_in_inspector)
    {
        this.conditional_field = conditional_field;
        this.hide_in_inspector = hide_in_inspector;
    }
}
