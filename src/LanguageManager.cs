/*
 * A lazily created singleton that loads a JSON string table from Resources/Languages/{code} and
 * looks up text by key. The code comes from the saved "language_option" preference, or from the
 * system language when nothing is saved. SelectLang switches the code, saves it, reloads the
 * table, and then calls Reg.OnLanguageChanged.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class LanguageManager : ScriptableObject
{
    private static LanguageManager instance;
    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObject.CreateInstance<LanguageManager>();
            }
            return instance;
        }
    }

    private string currentLang;

    private JSONNode rootNode;

    /// <summary>
    /// Runs when CreateInstance builds the object, so the first Instance access loads the table.
    /// </summary>
    private void Awake()
    {
        currentLang = PlayerPrefs.GetString("language_option", GetDefaultLanguage());
        LoadLanguage(currentLang);
    }

    private void LoadLanguage(string language)
    {
        // A missing asset or bad JSON is only logged. rootNode keeps its previous value, which is
        // null on the first load.
        try
        {
            TextAsset asset = Resources.Load("Languages/" + language) as TextAsset;
            rootNode = JSON.Parse(asset.text);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public string Get(string key)
    {
        return rootNode[key];
    }

    public void SelectLang(string lang)
    {
        // Asking for the current code returns early, with no reload and no notification.
        if (currentLang == lang)
            return;
        currentLang = lang;
        PlayerPrefs.SetString("language_option", currentLang);
        LoadLanguage(currentLang);
        // Called after LoadLanguage, so it runs with the new table already in rootNode.
        Reg.OnLanguageChanged();
    }

    public string GetDisplayLang()
    {
        switch(currentLang)
        {
            case "en":
                return "English";
            case "es":
                return "Español";
            case "fr":
                return "Français";
            case "pt":
                return "Português";
            case "ru":
                return "Русский";
            case "de":
                return "Deutsch";
            case "it":
                return "Italiano";
            case "zh":
                return "中文";
            case "jp":
                return "日本語";
            case "kr":
                return "한국어";
            case "id":
                return "Bahasa Indonesia";
        }
        // Any code without a case, including a saved value outside this list, gives null.
        return null;
    }

    static string GetDefaultLanguage()
    {
        // The returned codes are also the resource names, so Japanese loads Languages/jp. Any
        // language not listed falls back to "en".
        var sysLang = Application.systemLanguage;
        if (sysLang == SystemLanguage.Indonesian)
            return "id";
        if (sysLang == SystemLanguage.French)
            return "fr";
        if (sysLang == SystemLanguage.German)
            return "de";
        if (sysLang == SystemLanguage.Italian)
            return "it";
        if (sysLang == SystemLanguage.Japanese)
            return "jp";
        if (sysLang == SystemLanguage.Korean)
            return "kr";
        if (sysLang == SystemLanguage.Portuguese)
            return "pt";
        if (sysLang == SystemLanguage.Russian)
            return "ru";
        if (sysLang == SystemLanguage.Spanish)
            return "es";
        if (sysLang == SystemLanguage.ChineseTraditional || sysLang == SystemLanguage.ChineseSimplified || sysLang == SystemLanguage.Chinese)
            return "zh";
        return "en";
    }
}
