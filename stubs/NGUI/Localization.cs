// Stand-in for the NGUI UI plug-in's localisation component: strings from "key = value" language text assets.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    public static Localization instance;

    public string startingLanguage;
    public TextAsset[] languages;
    Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    string mLanguage;

    void Awake()
    {
        instance = this;
        if (!string.IsNullOrEmpty(startingLanguage)) currentLanguage = startingLanguage;
    }

    void OnDestroy() { if (instance == this) instance = null; }

    // The asset of that name among languages, else Resources.Load(name); an unknown name changes nothing.
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            TextAsset asset = null;
            if (languages != null)
                foreach (TextAsset a in languages) if (a != null && a.name == value) asset = a;
            if (asset == null && !string.IsNullOrEmpty(value)) asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
            if (asset == null) return;
            mLanguage = value;
            mDictionary = Read(asset.text);
        }
    }

    public string Get(string key)
    {
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }

    // "key = value" lines; "\n" in a value is a line break.
    static Dictionary<string, string> Read(string text)
    {
        Dictionary<string, string> d = new Dictionary<string, string>();
        foreach (string line in text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return d;
    }
}
