/*
 * Slides in a lobby panel that shows the home and visitor teams of an upcoming game, and opens the
 * match screen when Play is clicked. One scene instance registers itself in a static field during
 * Awake, and the static methods forward to it, so that object must exist before they are called.
 * Showing the lobby tucks or hides the other hub panels, and hiding it brings them back; isVisible
 * records which target the panel should be at. Resize requests are only flagged here and are
 * applied in LateUpdate.
 */
using UnityEngine;
using System;
using ObjectPersistence;
public class MatchLobbyPanel : MonoBehaviour
{
	/// <summary>
	/// Set by the latest Awake, and used by every static call.
	/// </summary>
	static MatchLobbyPanel instance;

	bool isVisible = false;
	TransitionTargets transition;
	/// <summary>
	/// Set by OnUIResized and cleared once LateUpdate has applied it, so several resizes in one
	/// frame are handled only once.
	/// </summary>
	bool resizeTransitions = false; 

	#region Serialized
	[SerializeField] UILabel seasonTypeLabel;
	[SerializeField] UILabel whichGameLabel;
	[SerializeField] UILabel awayTeamCityLabel;
	[SerializeField] UILabel awayTeamNameLabel;
	[SerializeField] UILabel awayTeamRankLabel;
	[SerializeField] UILabel awayTeamGbLabel;
	[SerializeField] UITexture awayTeamLogo;
	[SerializeField] UILabel homeTeamCityLabel;
	[SerializeField] UILabel homeTeamNameLabel;
	[SerializeField] UILabel homeTeamRankLabel;
	[SerializeField] UILabel homeTeamGbLabel;
	[SerializeField] UITexture homeTeamLogo;
	[SerializeField] GameObject rivals;
	[SerializeField] GameObject criticalGame;
	#endregion
	void Awake()
    {
		instance = this;
		transition = GetComponent<TransitionTargets>();
	}

	void Start()
	{
		// Forces the panel to the hidden position without animation at startup.
		ResetPanel();
	}

	#region API
	public static void ResetPanel()
	{
		instance.isVisible = false;
		instance.transition.ForceToTarget("Hide");
	}

	public static void OnUIResized()
	{
		instance.DoOnUIResized();
	}

	void DoOnUIResized()
	{
		resizeTransitions = true;
	}

	void LateUpdate()
	{
		if(resizeTransitions)
		{
			ResizeTransitions();
			resizeTransitions = false;
		}
	}
	void ResizeTransitions()
	{
		// The show position depends on the screen height, and the panel is forced to the target that
		// matches isVisible, so an open lobby stays open after a resize.
		transition.SetTarget("Show", new Vector3(0, ScreenManager.ScreenDipHeight - 40, 0));
		transition.ForceToTarget(isVisible ? "Show" : "Hide");
	}

	void UpdateInfo(IBallGame ballGame)
	{
		whichGameLabel.text = string.Format("GAME x\nx - x");
		homeTeamCityLabel.text = ballGame.HomeclubTeam.Location.ToUpper();
		homeTeamNameLabel.text = ballGame.HomeclubTeam.Name.ToUpper();
		homeTeamRankLabel.gameObject.SetActive(false);
		homeTeamGbLabel.gameObject.SetActive(false);
		// The player's own team uses the cached logo, while any other team's logo is loaded by
		// team.
		if(ballGame.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team)
			homeTeamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
		else
			homeTeamLogo.mainTexture = UiAssetCache.LoadTeamLogo(ballGame.HomeclubTeam);
		awayTeamCityLabel.text = ballGame.VisitorTeam.Location.ToUpper();
		awayTeamNameLabel.text = ballGame.VisitorTeam.Name.ToUpper();
		awayTeamRankLabel.gameObject.SetActive(false);
		awayTeamGbLabel.gameObject.SetActive(false);
		if(ballGame.VisitorTeam == CYVERAGameState.Instance.HumanPlayer.Team)
			awayTeamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
		else
			awayTeamLogo.mainTexture = UiAssetCache.LoadTeamLogo(ballGame.VisitorTeam);
		rivals.SetActive(false);
		criticalGame.SetActive(false);
	}

	void OnPlayClicked()
	{
		ScreenManager.ShowScreen("MatchScreen");
	}

	public static void Show(IBallGame ballGame)
	{
		instance.DoShow(ballGame);
	}

	void DoShow(IBallGame ballGame)
	{
		// The labels are filled before the slide-in starts.
		UpdateInfo(ballGame);
		transition.TransitionToTarget("Show");
		isVisible = true;
		CalendarPanel.Tuck();
		StorePanel.Hide();
		NewsPanel.Hide(new Vector3(0, 1));
		CareerPanel.Hide();
		PlayerInfoPanel.Hide();

		AudioController.Play("UI_Panel", 1f, 0, 0);
	}

	public static void Hide()
	{
		instance.DoHide();
	}

	void DoHide()
	{
		transition.TransitionToTarget("Hide");
		isVisible = false;
		// Reverses DoShow: the panels that were tucked or hidden there are peeked or shown again.
		CalendarPanel.Peek();
		StorePanel.Peek();
		NewsPanel.Show();
		CareerPanel.Peek();
		PlayerInfoPanel.Peek();

		AudioController.Play("UI_Panel", 1f, 0, 0);
	}
	#endregion
}
