/*
 * Holds a language list, one selected language and an optional fixed system language for a Unity
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LocalizationManager : MonoBehaviour {
    LocalizedText localized_text;
    /// <summary>
    /// Being public, Unity serializes this array and shows it in the Inspector.
    /// </summary>
    public LanguageDTO[] languages;
    LanguageDTO language;
    [Header("Override Language")]
    public bool override_language = false;
    [ConditionalHide("override_language", true)]
    public SystemLanguage override_system_language = SystemLanguage.English;
}
