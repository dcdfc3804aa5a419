using UnityEngine;

/// <summary>
/// Language selection list.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    void Start()
    {
        mList = GetComponent<UIPopupList>();
        // Filled before the receiver is set, so the initial selection is not sent back to
        // OnLanguageSelection.
        UpdateList();

        // Register a listener for the selection callback
		mList.eventReceiver = gameObject;
        mList.functionName = "OnLanguageSelection";
    }

    /// <summary>
    /// Update the list of available localization options.
    /// </summary>

    void UpdateList()
    {
        // Without a Localization instance or its languages, the list is left as it was.
        if (Localization.instance != null &&
            Localization.instance.languages != null)
        {
            mList.items.Clear();

            for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
            {
                TextAsset asset = Localization.instance.languages[i];
                // Null assets are skipped, so list positions may not match language indices.
                if (asset != null) mList.items.Add(asset.name);
            }
            mList.selection = Localization.instance.currentLanguage;
        }
    }

    /// <summary>
    /// Language selection callback function.
    /// </summary>

    void OnLanguageSelection(string language)
    {
        if (Localization.instance != null) Localization.instance.currentLanguage = language;
    }
}
