/*
 * Asset holding a list of screen names and the name of a default screen, both set in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenGroup : ScriptableObject
{
    [SerializeField]
    private string defaultScreen;

    [SerializeField]
    private List<string> screens = new List<string>();

    #region properties

    /// <summary>
    /// Returns the stored list itself, so callers can change its contents.
    /// </summary>
    public List<string> Screens
    {
        get
        {
            return screens;
        }
    }

    public string DefaultScreen
    {
        get
        {
            return defaultScreen;
        }
    }

    #endregion
}
