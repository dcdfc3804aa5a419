/*
 * Settings screen whose back button returns to the main menu screen by name.
 */
using UnityEngine;

public class ExampleSettings : ScreenBase
{
    #region Button callbacks

    private void OnBackClicked()
    {
        ScreenManager.ShowScreen("ExampleMainMenu");
    }

    #endregion
}
