// Stand-in for the NGUI library's Localization and UILocalize, written for this project: no language data, so a key without text localizes to itself.
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
    static Localization _instance;
    string _language = "English";

    public static Localization instance { get { return _instance ?? (_instance = new Localization()); } }

    /// <summary>Stand-in only: the texts of the current language by key; empty unless a host or test fills it.</summary>
    public readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    /// <summary>Setting another language re-localizes every UILocalize in the scene.</summary>
    public string currentLanguage
    {
        get { return _language; }
        set
        {
            if (_language == value) return;
            _language = value;
            foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.Localize();
        }
    }

    /// <summary>The text for the key, or the key itself when there is none.</summary>
    public static string Localize(string key)
    {
        string text;
        return key != null && instance.texts.TryGetValue(key, out text) ? text : key;
    }
}

/// <summary>Sets the UILabel on its object to the localized text of its key.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Localize(key);
    }

    void OnEnable() { Localize(); }
    void Start() { Localize(); }
}
