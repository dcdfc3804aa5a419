/*
 * Menu screen whose button callbacks ask the ScreenManager to show a screen chosen by its name.
 */
using UnityEngine;

public class ExampleMainMenu : ScreenBase
{
    #region Button callbacks

    private void OnPlayNowClicked()
    {
        ScreenManager.ShowScreen("ExampleMainMenu");
    }

    private void OnSettingsClicked()
    {
        ScreenManager.ShowScreen("ExampleSettings");
    }

    #endregion
}
