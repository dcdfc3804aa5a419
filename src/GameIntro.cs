/*
 * Title screen whose buttons depend on the PlayerPrefs "PlayerCreated" flag. With no player, a
 * single button reads NEW GAME and leads to team selection. Otherwise it reads CONTINUE and loads
 * the main screen group, and a separate new game button appears. Confirming a new game stores the
 * currencies, push token and doubler flags in PlayerPrefs, deletes the flag, and then follows the
 * no-player path.
 */
using System.Collections;
using UnityEngine;
using ObjectPersistence;

public class GameIntro : ScreenBase
{   
    [SerializeField] private GameObject continueButton;   
    [SerializeField] private GameObject newGameButton;
    [SerializeField] private Transform newGameLabel;
    [SerializeField] private float continueGameLabelXPos;
    [SerializeField] private Vector2 newGameButtonSize;
    [SerializeField] private Vector2 continueGameButtonSize;
    [SerializeField] private float buttonSpacing;  

    protected override void OnShow()
    {
        // Cleared on every show; only the tutorials button sets it before opening the micro games.
        ScreenBlackboard.MicroGameTutorial = false;
        ButtonWrapper cBtn = continueButton.GetComponent<ButtonWrapper>();

        // A missing key reads as 0, so a first run counts as no player created.
        if (PlayerPrefs.GetInt("PlayerCreated", 0) == 0)
        {
            newGameButton.SetActive(false);
            cBtn.Text = "NEW GAME";
            cBtn.Size = newGameButtonSize;
            // With a single button, it is placed buttonSpacing to the left of the right screen
            // edge, keeping its y and z.
            cBtn.gameObject.transform.localPosition = new Vector3(ScreenManager.ScreenDipWidth / 2f - buttonSpacing, cBtn.gameObject.transform.localPosition.y, cBtn.gameObject.transform.localPosition.z);
            newGameLabel.GetComponent<UIAnchor>().pixelOffset.x = -ScreenManager.ScreenDipWidth / 2f;
        }
        else
        {
            newGameButton.SetActive(true);
            cBtn.Text = "CONTINUE";
            cBtn.Size = continueGameButtonSize;
            newGameLabel.GetComponent<UIAnchor>().pixelOffset.x = continueGameLabelXPos;
        }
        
        if (!AudioController.IsPlaying("MainMenu"))
        {
            AudioController.PlayMusic("MainMenu");
        }
    }    

    /// <summary>
    /// Replaces the base transition-out handling with nothing.
    /// </summary>
    public override void TransitionOutComplete()
    {
    }
	
    void OnTutorialsBtnClicked()
    {
        ScreenBlackboard.MicroGameTutorial = true;
        ScreenManager.ShowScreen("MicroGames");
    }

    void OnNextScreenClicked()
    {
        if (PlayerPrefs.GetInt("PlayerCreated", 0) == 0)
        {
            ScreenManager.ShowScreen("NewSelectTeam");
        }
        else
        {
            StartCoroutine(BeginGameNewFlow());
        }
    }

    void OnOptionsClicked()
    {
        ScreenManager.ShowScreen("Options");
    }

    void OnTermsAndConditionsClicked()
    {
        ScreenManager.ShowScreen("TermsAndConditions");
    }

    void OnNewGameClicked()
    {
        ModalPopup popup = PopupFactory.CreateModalPopup("Current progress will be lost. Are you sure you want to continue?",
                                                         "NEW GAME", 
                                                         PopupFactory.DefaultSize, 
                                                         PopupButtons.YesNo,
                                                         UIWidget.Pivot.Center);
        // The popup result arrives in this callback through a coroutine; the popup is closed for
        // either answer.
        StartCoroutine(popup.GetResult((result) =>
                                       {
                                           if (result == PopupResult.Yes)
                                           {                                             
                                               // Values are stored as strings through ToString, so
                                               // the flags become "True" or "False".
                                               PlayerPrefs.SetString("mlbucks", CYVERAGameState.Instance.MLBucks.ToString());
                                               PlayerPrefs.SetString("mlbcoins", CYVERAGameState.Instance.InGameCurrency.ToString());
                                               PlayerPrefs.SetString("pushtoken", CYVERAGameState.Instance.PushToken);
                                               PlayerPrefs.SetString("coindoubler", CYVERAGameState.Instance.HasCoinDoubler.ToString());
                                               PlayerPrefs.SetString("mlbuckdoubler", CYVERAGameState.Instance.HasMLBuckDoubler.ToString());
                                               // With the flag deleted and saved,
                                               // OnNextScreenClicked reads 0 and opens team
                                               // selection.
                                               PlayerPrefs.DeleteKey("PlayerCreated");
                                               PlayerPrefs.Save();
                                               OnNextScreenClicked();
                                           }
                                           popup.Close();
                                           return;
                                       }));        
    }

    /// <summary>
    /// Yields one frame after the loading screen, and again between each caching step and the
    /// screen-group replacement, so each step runs in its own frame.
    /// </summary>
    IEnumerator BeginGameNewFlow()
    {
        ScreenManager.ShowLoadingScreen();

        
        yield return null;
        UiAssetCache.CachePlayerUniform();

        yield return null;
        UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);

        yield return null;
        ScreenManager.LoadScreenGroup("MainScreenGroup", ScreenManager.LoadMode.Replace);    
    }

    void OnKitPreviewClicked()
    {
        ScreenManager.ShowScreen("KitPreview");
    }
}
