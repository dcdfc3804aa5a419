/*
 * Test component that survives scene loads and, on a button click, replaces the current screens
 * with a named group while listening for the group-loaded event.
 */
using UnityEngine;

public class SampleFlowTest : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad( gameObject );
    }

    #region Button callbacks

    private void OnLoadScreensClicked()
    {
        ScreenManager.ScreenGroupLoaded += OnScreenGroupLoaded;
        ScreenManager.LoadScreenGroup( "ExampleScreenGroup", ScreenManager.LoadMode.Replace );
    }

    #endregion

    #region ScreenManager event callbacks

    void OnScreenGroupLoaded(ScreenGroup screenGroup)
    {
        // Removes the handler so it does not run again for later group loads.
        ScreenManager.ScreenGroupLoaded -= OnScreenGroupLoaded;
    }

    #endregion
}
