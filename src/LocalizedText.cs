/*
 * Sets the Text component on the same object from a LanguageManager key, at Start or whenever
 * SetKey changes the key, optionally upper-casing the value and wrapping it in a format string.
 * The static helpers look up keys for use from code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string localizedKey = string.Empty;
    [SerializeField] private string format = string.Empty;
    [SerializeField] private bool toUpper;

    void Start()
    {
        SetLocalizedText();
    }

    public void SetLocalizedText()
    {
        var component = this.GetComponent<Text>();
        if (component != null && !string.IsNullOrEmpty(localizedKey))
        {
            var text = LanguageManager.Instance.Get(localizedKey);
            // Upper-casing happens before formatting, so literal text in format keeps its case: a
            // value "play" with format "{0}:" gives "PLAY:".
            if (toUpper)
            {
                text = text.ToUpper();
            }
            if (!string.IsNullOrEmpty(format))
            {
                text = string.Format(format, text);
            }
            component.text = text;
        }
    }

    public void SetKey(string key)
    {
        localizedKey = key;
        SetLocalizedText();
    }

    public static string Text(string key)
    {
        // A null lookup becomes an empty string, so Format then formats an empty pattern.
        return LanguageManager.Instance.Get(key) ?? string.Empty;
    }

    public static string Format(string key, params object[] args)
    {
        var formatStr = Text(key);
        return string.Format(formatStr, args);
    }
}
