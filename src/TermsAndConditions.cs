/*
 * Screen listing legal pages, shown over a dark background with the currency bar hidden. Its back
 * button returns to the GameIntro screen, and its other buttons open the terms, mobile terms and
 * privacy pages in the platform's browser.
 */
using UnityEngine;

public class TermsAndConditions : ScreenBase
{
    [SerializeField] private UIPanel termsPanel;
    [SerializeField] private UISprite scrollShadow;
    [SerializeField] private UIScrollBar scrollBar;

    #region ScreenBase methods

    protected override void OnShow()
    {
        // This screen uses the dark backdrop and hides the currency bar.
        Background.Show(Background.Opacity.Dark);
        CurrencyBar.Hide();

        NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"),
                           null,
                           null,
                           null,
                           true);
    }

    #endregion

    #region Button callbacks

    private void OnBackClicked()
    {
        ScreenManager.ShowScreen("GameIntro");
    }

    private void OnTermsClicked()
    {
        Application.OpenURL ("http://m.league.example/help/terms");
    }

    private void OnMobileTermsClicked()
    {
        Application.OpenURL ("http://wap.league.example/fantasy/games-eula/");
    }

    private void OnPrivacyPolicyClicked()
    {
        Application.OpenURL ("http://m.league.example/help/privacy");
    }

    #endregion
}
