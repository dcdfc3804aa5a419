/*
 * Shows the settings screen: the player picks off, low or high volume for sound effects and music,
 * resets tutorials, or restores earlier in-app purchases. Each volume handler writes a PlayerPrefs
 * value, applies it to an AudioController category, then calls UpdateView. UpdateView rereads both
 * prefs and marks exactly one button of each trio as Pressed. Restoring purchases is a chain of
 * events: OnRefreshPurchasesClick starts billing init, billingSupported queries the two doubler
 * SKUs, and the success or failure handlers end with a modal popup. Those handlers are attached
 * only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Options : ScreenBase
{
    /// <summary>
    /// The three volume steps shared by the click handlers and UpdateView. UpdateView matches a
    /// stored value against Off and Low, and treats any other value as High.
    /// </summary>
    private static readonly float VolumeOff = 0.0f;
    private static readonly float VolumeLow = 0.5f;
    private static readonly float VolumeHigh = 1.0f;

    /// <summary>
    /// Assigned in the inspector. UpdateView sets the state of all six buttons and of versionLabel,
    /// so each must be assigned before the screen is shown.
    /// </summary>
    [SerializeField] private BoxButton sfxOffButton = null;
    [SerializeField] private BoxButton sfxLowButton = null;
    [SerializeField] private BoxButton sfxHighButton = null;

    [SerializeField] private BoxButton musicOffButton = null;
    [SerializeField] private BoxButton musicLowButton = null;
    [SerializeField] private BoxButton musicHighButton = null;

    [SerializeField] private UILabel versionLabel = null;

    protected override void OnShow()
    {
        // The back and credits buttons are linked to OnBackClicked and OnCreditsClicked by method
        // name as strings on this gameObject, so renaming either handler breaks its button.
        NavigationBar.Show(
            NavigationBar.GetBackButton(gameObject, "OnBackClicked"),  
            null,
            null,
            new NavigationBar.NavBarButtonData(gameObject, "OnCreditsClicked", "CREDITS", "CreditsIcon", false, BoxButton.eButtonState.Enabled, false),
            false);

        Background.Show(Background.Opacity.Dark);

        UpdateView();
    }

    /// <summary>
    /// The billing events are static, so subscribing here and unsubscribing in OnDisable stops them
    /// calling this component while it is inactive. The four pairs must stay matched, or a handler
    /// could run twice after the screen is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupported;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailed;
    }

    private void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupported;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailed;
    }

    private void OnCreditsClicked()
    {
        ScreenManager.ShowScreen("Credits");
    }

    private void OnBackClicked()
    {
        ScreenManager.ShowScreen("GameIntro");
    }

    /// <summary>
    /// Sets the toggles from what PlayerPrefs holds, not from the value just clicked. The default
    /// of 1.0 means a player who has never chosen sees High pressed.
    /// </summary>
    private void UpdateView()
    {
        // Every volume handler calls UpdateView, so this Save writes each volume change to storage
        // at once.
        PlayerPrefs.Save();

        float vol = PlayerPrefs.GetFloat("SoundVolume", 1.0f);
        // A stored value counts as Off or Low only when it equals the constant within
        // float.Epsilon. Any other value, for example 0.3, falls to the else branch and shows
        // High.
        if (Mathf.Abs(VolumeOff - vol) < float.Epsilon)
        {
            sfxOffButton.SetState(BoxButton.eButtonState.Pressed);
            sfxLowButton.SetState(BoxButton.eButtonState.Enabled);
            sfxHighButton.SetState(BoxButton.eButtonState.Enabled);
        }
        else if (Mathf.Abs(VolumeLow - vol) < float.Epsilon)
        {
            sfxOffButton.SetState(BoxButton.eButtonState.Enabled);
            sfxLowButton.SetState(BoxButton.eButtonState.Pressed);
            sfxHighButton.SetState(BoxButton.eButtonState.Enabled);
        }
        else
        {
            sfxOffButton.SetState(BoxButton.eButtonState.Enabled);
            sfxLowButton.SetState(BoxButton.eButtonState.Enabled);
            sfxHighButton.SetState(BoxButton.eButtonState.Pressed);
        }

        // Same three-way match as for sound effects, using the MusicVolume key and the music
        // buttons.
        float musvol = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
        if (Mathf.Abs(VolumeOff - musvol) < float.Epsilon)
        {
            musicOffButton.SetState(BoxButton.eButtonState.Pressed);
            musicLowButton.SetState(BoxButton.eButtonState.Enabled);
            musicHighButton.SetState(BoxButton.eButtonState.Enabled);
        }
        else if (Mathf.Abs(VolumeLow - musvol) < float.Epsilon)
        {
            musicOffButton.SetState(BoxButton.eButtonState.Enabled);
            musicLowButton.SetState(BoxButton.eButtonState.Pressed);
            musicHighButton.SetState(BoxButton.eButtonState.Enabled);
        }
        else
        {
            musicOffButton.SetState(BoxButton.eButtonState.Enabled);
            musicLowButton.SetState(BoxButton.eButtonState.Enabled);
            musicHighButton.SetState(BoxButton.eButtonState.Pressed);
        }

        versionLabel.text = string.Format("Version {0}", ObjectPersistence.CYVERAGameState.CurrentVersion);
    }

    /// <summary>
    /// Without a connection, this shows an error popup and stops. With a connection, init is only
    /// the first step: the outcome arrives later through billingSupported or billingNotSupported.
    /// </summary>
    private void OnRefreshPurchasesClick()
    {
        if (CYVERA.Network.DynastyNetwork.Instance.HasInternetConnection())
        {
            GoogleIAB.init(CYVERA.Network.DynastyNetwork.GetIABKey());
        }
        else
        {
            ModalPopup popup = PopupFactory.CreateModalPopup("Unable to connect to the network.", "Error", new Vector2(200, 200), PopupButtons.OK, UIWidget.Pivot.Center);
            // GetResult runs as a coroutine on the popup itself. The callback closes the popup
            // when the OK result comes back.
            popup.StartCoroutine(popup.GetResult((PopupResult result) =>
                popup.Close()
            ));
        }
    }

    /// <summary>
    /// Queries only the two doubler SKUs. The result arrives in queryInventorySucceeded or
    /// queryInventoryFailed.
    /// </summary>
    private void billingSupported()
    {
        string[] skusToRestore =
        {
            ObjectPersistence.CurrencyStore.CoinDoublerProductID,
            ObjectPersistence.CurrencyStore.MLBuckDoublerProductID
        };

        GoogleIAB.queryInventory(skusToRestore);
    }

    private void billingNotSupported(string message)
    {
        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Billing not supported: " + message, "Failure", new Vector2(200, 200), PopupButtons.OK, UIWidget.Pivot.Center);
        popup.StartCoroutine(popup.GetResult((PopupResult result) =>
            popup.Close()
        ));
    }

    /// <summary>
    /// Restores each doubler found in purchases and saves the game state once if either was found,
    /// then reports success. With an empty list nothing is restored or saved, but the success popup
    /// still shows.
    /// </summary>
    private void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
    {
        PopupFactory.CloseAllLabelPopups();

        bool foundDoubler = false;

        foreach (GooglePurchase purchase in purchases)
        {
            if (purchase.productId == ObjectPersistence.CurrencyStore.CoinDoublerProductID)
            {
                ObjectPersistence.CYVERAGameState.Instance.RestoreCoinDoubler();
                foundDoubler = true;
            }
            else if (purchase.productId == ObjectPersistence.CurrencyStore.MLBuckDoublerProductID)
            {
                ObjectPersistence.CYVERAGameState.Instance.RestoreMLBuckDoubler();
                foundDoubler = true;
            }
        }

        if (foundDoubler)
        {
            // Writes to the same persistentDataPath file that OnResetTutorialsClicked saves to.
            ObjectPersistence.CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
        }

        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Restore transactions succeeded.", "Success", new Vector2(200, 200), PopupButtons.OK, UIWidget.Pivot.Center);
        popup.StartCoroutine(popup.GetResult((PopupResult result) =>
            popup.Close()
        ));

        // Consumes every other returned product so it is no longer held as owned. The two doublers
        // are skipped, so they stay owned and can be restored again later.
        foreach (GooglePurchase purchase in purchases)
        {
            if (purchase.productId == ObjectPersistence.CurrencyStore.CoinDoublerProductID ||
                purchase.productId == ObjectPersistence.CurrencyStore.MLBuckDoublerProductID)
            {
                continue;
            }

            GoogleIAB.consumeProduct(purchase.productId);
        }
    }

    private void queryInventoryFailed(string message)
    {
        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Failed to retrieve the product list.", "Failure", new Vector2(200, 200), PopupButtons.OK, UIWidget.Pivot.Center);
        popup.StartCoroutine(popup.GetResult((PopupResult result) =>
            popup.Close()
        ));
    }

    /// <summary>
    /// All six volume handlers follow the same order: store the pref, apply it to the audio
    /// category, then call UpdateView, which saves prefs and redraws the buttons.
    /// </summary>
    private void OnSoundEffectsOffClick()
    {
        PlayerPrefs.SetFloat("SoundVolume", VolumeOff);
        AudioController.SetCategoryVolume("USER_SFX", VolumeOff);

        UpdateView();
    }

    private void OnSoundEffectsLowClick()
    {
        PlayerPrefs.SetFloat("SoundVolume", VolumeLow);
        AudioController.SetCategoryVolume("USER_SFX", VolumeLow);

        UpdateView();
    }

    private void OnSoundEffectsHighClick()
    {
        PlayerPrefs.SetFloat("SoundVolume", VolumeHigh);
        AudioController.SetCategoryVolume("USER_SFX", VolumeHigh);

        UpdateView();
    }

    /// <summary>
    /// Off only sets the music category volume to zero and leaves playback running, unlike the Low
    /// and High handlers.
    /// </summary>
    private void OnMusicOffClick()
    {
        PlayerPrefs.SetFloat("MusicVolume", VolumeOff);
        AudioController.SetCategoryVolume("USER_MUSIC", VolumeOff);

        UpdateView();
    }

    private void OnMusicLowClick()
    {
        PlayerPrefs.SetFloat("MusicVolume", VolumeLow);
        AudioController.SetCategoryVolume("USER_MUSIC", VolumeLow);
        UpdateView();

        // Starts the MainMenu track if it is not already playing, so turning music on from this
        // screen is heard immediately.
        if (!AudioController.IsPlaying("MainMenu"))
        {
            AudioController.PlayMusic("MainMenu");
        }
    }

    private void OnMusicHighClick()
    {
        PlayerPrefs.SetFloat("MusicVolume", VolumeHigh);
        AudioController.SetCategoryVolume("USER_MUSIC", VolumeHigh);
        UpdateView();

        if(!AudioController.IsPlaying("MainMenu"))
        {
            AudioController.PlayMusic("MainMenu");
        }
    }

    /// <summary>
    /// Clears all four tutorial flags, saves the game state to its persistentDataPath file, and
    /// shows a short confirmation popup.
    /// </summary>
    private void OnResetTutorialsClicked()
    {
        ObjectPersistence.CYVERAGameState.Instance.HasSeenBattingTutorial = false;
        ObjectPersistence.CYVERAGameState.Instance.HasSeenCatchingTutorial = false;
        ObjectPersistence.CYVERAGameState.Instance.HasSeenPitchingTutorial = false;
        ObjectPersistence.CYVERAGameState.Instance.HasSeenThrowingTutorial = false;

        ObjectPersistence.CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");

        InfoPopup.Show("Tutorials Reset!", 0.5f, null, null, false);
    }
}
