using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Loads the strings of StringsResource (a JSON object of keys and texts) in Start, after every
/// Awake has subscribed, and then tells onLocalizationLoaded.
/// </summary>
public class LocalizationManager : SingletonInstance<LocalizationManager>
{
    public string StringsResource;

    public event Action onLocalizationLoaded;

    private Dictionary<string, string> m_strings = new Dictionary<string, string>();

    private void Start()
    {
        TextAsset strings = Resources.Load<TextAsset>(StringsResource);
        if (strings != null)
        {
            m_strings = JsonSerializer.Deserialize<Dictionary<string, string>>(strings.text);
        }

        if (onLocalizationLoaded != null)
        {
            onLocalizationLoaded();
        }
    }

    public string GetLocalizedText(string key, string fallback)
    {
        string text;
        return key != null && m_strings.TryGetValue(key, out text) ? text : fallback;
    }
}
