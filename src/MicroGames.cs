/*
 * Runs the HUD screen around the baseball micro games. It shows or hides the feedback labels, the
 * progress bar, the scoreboard and the tutorial menu, and fills the scoreboard from a Match. On
 * TransitionIn, if ScreenBlackboard.CurrentMicroGame is set, the scoreboard is shown and
 * TriggerMicroGame launches that game through the PlayMaker FSM, first starting its tutorial if
 * the player has not seen it. In tutorial mode the menu buttons set CurrentMicroGame and launch
 * the game themselves. MicroGameComplete resets the HUD and then either returns to the match
 * screen or goes back to the tutorial menu, depending on the shared
 * ScreenBlackboard.MicroGameTutorial flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class MicroGames : ScreenBase
{
	public MicroGamesManager    m_microGamesManager;
	public PlayMakerFSM         m_microGamesManagerFSM;
	public GameObject		    m_feedback;
	public GameObject		    m_secondaryFeedback;
	public GameObject		    m_scoreboard;
	public TutorialManager      m_tutorialManager; 
	
	public UILabel				m_feedbackLabel;
	public UILabel				m_secondaryFeedbackLabel;
	public UISlicedSprite		m_underscore;
	public UISlicedSprite		m_secondaryUnderscore;
	public ProgressBar			m_progressBar;

	public UILabel				m_inningLabel;
	public UILabel				m_countLabel;
	public UISprite[]			m_outDots;
	public UILabel              m_awayScoreLabel;
	public UILabel              m_homeScoreLabel;
	public UITexture            m_awayLogoSprite;
	public UITexture            m_homeLogoSprite;
	public UISprite				m_awayColorChip;
	public UISprite             m_homeColorChip;
	public UISprite				m_inningFrameTop;
	public UISprite				m_inningFrameBottom;
	public List<UISprite>		m_baseSprites = new List<UISprite>();

	public UILabel              m_tutorialDifficultyLabel;	

	public UILabel              m_debugPrintHUDLabel;
	
	protected override void OnShow()
	{
		// Passes an empty array to the params overload, so the color chips keep their current
		// colors and only the tutorial menu visibility is refreshed.
		OnShow(new object[0]);
	}

	protected override void OnShow(params object[] args)
	{
		base.OnShow();
		
		// Exactly two arguments are read as away then home colors. Any other count leaves both
		// chips unchanged.
		if(args.Length == 2)
		{
			m_awayColorChip.color = (Color)args[0];
			m_homeColorChip.color = (Color)args[1];
		}
		
		// The tutorial menu is visible only while the tutorial flag is set.
		if(ScreenBlackboard.MicroGameTutorial)
		{
			EnableHudElement(m_tutorialManager.Menu);
		}
		else
		{
			DisableHudElement(m_tutorialManager.Menu);
		}
	}
	
	public GameObject Feedback
	{
		get { return m_feedback; }
		set { m_feedback = value; }
	}
	
	public GameObject SecondaryFeedback
	{
		get { return m_secondaryFeedback; }
		set { m_secondaryFeedback = value; }
	}
	
	public ProgressBar ProgressBar { get { return m_progressBar; } }
	
	public GameObject Scoreboard{ get { return m_scoreboard; } }
	
	public override void OnAwake()
	{
		base.OnAwake();

		// Empty text also hides the underscore sprites. The bar is set full and the feedback
		// widgets are hidden until a game enables them.
		SetFeedbackText(string.Empty);
		SetSecondaryFeedbackText(string.Empty);
		m_progressBar.SetValue(1.0f);
		DisableHudElement(m_debugPrintHUDLabel.gameObject);
		DisableHudElement(m_feedback);
		DisableHudElement(m_secondaryFeedback);
		DisableHudElement(m_progressBar.gameObject);
	}
	
	public void InitScoreboard(Match match)
	{
		// In the tutorial both logos are loaded by team. Otherwise the human player's side uses
		// the cached PlayerTeamLogo and only the opponent's logo is loaded.
		if(ScreenBlackboard.MicroGameTutorial)
		{
			m_homeLogoSprite.mainTexture = UiAssetCache.LoadTeamLogo(match.HomeTeam.ITeam);
			m_awayLogoSprite.mainTexture = UiAssetCache.LoadTeamLogo(match.AwayTeam.ITeam);
		}
		else if(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team == match.HomeTeam.ITeam)
		{
			m_homeLogoSprite.mainTexture = UiAssetCache.PlayerTeamLogo;
			m_awayLogoSprite.mainTexture = UiAssetCache.LoadTeamLogo(match.AwayTeam.ITeam);
		}
		else
		{
			m_homeLogoSprite.mainTexture = UiAssetCache.LoadTeamLogo(match.HomeTeam.ITeam);
			m_awayLogoSprite.mainTexture = UiAssetCache.PlayerTeamLogo;
		}
	}
	
	public void UnloadMatchAssets(Match match)
	{
		// Follows the non-tutorial split of InitScoreboard. The player's side texture is only
		// detached from the sprite, while the opponent's texture, loaded per match, is unloaded.
		if(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team == match.HomeTeam.ITeam)
		{
			if(m_homeLogoSprite != null)
			{
				m_homeLogoSprite.mainTexture = null;
			}
			Resources.UnloadAsset(m_awayLogoSprite.mainTexture);
		}
		else
		{
			Resources.UnloadAsset(m_homeLogoSprite.mainTexture);
			if(m_awayLogoSprite != null)
			{
				m_awayLogoSprite.mainTexture = null;
			}
		}
	}
	
	public void UpdateScoreboard(Match match, int strikes, int balls)
	{
		// CurrentInning is zero-based, so 0 is shown as "1" plus the suffix from GetNumberSuffix.
		int inning = match.CurrentInning + 1;
		m_inningLabel.text = inning.ToString() + Utilities.GetNumberSuffix(inning);

		m_awayScoreLabel.text = match.AwayScore.ToString();
		m_homeScoreLabel.text = match.HomeScore.ToString();

		// The count is shown balls first: 3 balls and 2 strikes gives "3 - 2".
		m_countLabel.text = balls.ToString() + " - " + strikes.ToString();
		
		// There are three out dots, and dot i is lit when outs exceed i. For example, 2 outs
		// lights dots 0 and 1 and leaves dot 2 off.
		for(int i = 0; i < 3; ++i)
		{
			if((match.BattingTeamOuts) > i)
			{	
				m_outDots[i].spriteName = "hud_outsOn";
			}
			else
			{
				m_outDots[i].spriteName = "hud_outsOff";
			}
		}
		
		if(match.IsInningBottom)
		{
			m_inningFrameBottom.spriteName = "hud_bottomOn";
			m_inningFrameTop.spriteName = "hud_topOff";
		}
		else
		{
			m_inningFrameBottom.spriteName = "hud_bottomOff";
			m_inningFrameTop.spriteName = "hud_topOn";
		}
		
		// Entry i of the base list drives m_baseSprites[i], and a null entry hides that base
		// marker. m_baseSprites needs at least as many sprites as the list has entries.
		List<SimPlayer> bases = match.GetPlayersOnBase();
		for(int i = 0; i < bases.Count; ++i)
		{
			if(bases[i] != null)
			{
				m_baseSprites[i].gameObject.SetActive(true);			
			}
			else
			{
				m_baseSprites[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void EnableHudElement(GameObject go)
	{
		NGUITools.SetActive(go, true);
	}
	
	public void DisableHudElement(GameObject go)
	{
		NGUITools.SetActive(go, false);
	}
	
	public override void TransitionIn()
	{
		base.TransitionIn();

		// None means no game is queued, so the scoreboard stays hidden and nothing is launched.
		if(ScreenBlackboard.CurrentMicroGame != MicroGameType.None)
		{
			EnableHudElement(m_scoreboard);
			TriggerMicroGame();
		}
		else
		{
			DisableHudElement(m_scoreboard);
		}
	}
	
	public void TriggerMicroGame()
	{	
		string eventBegin = string.Empty;
		// seenTutorial starts true, so an unrecognised type skips the tutorial. In that case
		// eventBegin stays empty and is still sent to the FSM.
		bool seenTutorial = true;
		switch(ScreenBlackboard.CurrentMicroGame)
		{
		case MicroGameType.Batting:
			eventBegin = "LaunchBattingGame";
			seenTutorial = ObjectPersistence.CYVERAGameState.Instance.HasSeenBattingTutorial;
			break;
		case MicroGameType.Pitching:
			eventBegin = "LaunchPitchingGame";
			seenTutorial = ObjectPersistence.CYVERAGameState.Instance.HasSeenPitchingTutorial;
			break;
		case MicroGameType.Catching:
			eventBegin = "LaunchCatchingGame";
			seenTutorial = ObjectPersistence.CYVERAGameState.Instance.HasSeenCatchingTutorial;
			break;
		case MicroGameType.Throwing:
			eventBegin = "LaunchThrowingGame";
			seenTutorial = ObjectPersistence.CYVERAGameState.Instance.HasSeenThrowingTutorial;
			break;
		default:
			Debug.LogError("Micro Game Type does not exist!", this);
			break;
		}
		
		//set tutorial stuff
		if(!seenTutorial)
		{
			// The tutorial is started before the launch event is sent to the FSM.
			m_tutorialManager.PlayTutorial(ScreenBlackboard.CurrentMicroGame);
            AudioController.Play( "Crowd_Bed_Low" );
		}

        m_microGamesManagerFSM.SendEvent(eventBegin);
	}
	
	public void SetFeedbackText(string s)
	{
		// Only an exactly empty string hides the underscore. The label always receives the text
		// upper-cased.
		if(s == string.Empty)
		{
			DisableHudElement(m_underscore.gameObject);
		}
		else
		{
			EnableHudElement(m_underscore.gameObject);
		}
		
		m_feedbackLabel.text = s.ToUpper();
	}
	
	public void SetSecondaryFeedbackText(string s)
	{
		if(s == string.Empty)
		{
			DisableHudElement(m_secondaryUnderscore.gameObject);
		}
		else
		{
			EnableHudElement(m_secondaryUnderscore.gameObject);
		}
		
		m_secondaryFeedbackLabel.text = s.ToUpper();
	}
	
	/// <summary>
	/// Empty hook that subclasses may override.
	/// </summary>
	public virtual void MicroGameStart()
	{

	}
	
	public virtual void MicroGameComplete()
	{
		// Restores the HUD to its OnAwake state for the primary feedback and progress bar.
		SetFeedbackText(string.Empty);
		m_progressBar.SetValue(1.0f);
		DisableHudElement(m_feedback);
		DisableHudElement(m_progressBar.gameObject);
		
		//stop game ambience
		if(!ScreenBlackboard.MicroGameTutorial)
		{
			ScreenManager.ShowScreen("MatchScreen");
		}
		else
		{
            EnableHudElement(m_tutorialManager.Menu);
            DisableHudElement(m_scoreboard);
		
			AudioObject[] envAudios = AudioController.GetPlayingAudioObjectsInCategory("Env", false);
			foreach(AudioObject ao in envAudios)
			{
				if(ao != null)
				{
					ao.Stop(2.0f);
				}
			}
		}
	}
	
	void OnQuitBtnClicked()
	{
		DisableHudElement(m_tutorialManager.Menu);
		// Clearing the type means the next TransitionIn hides the scoreboard instead of launching
		// a game.
		ScreenBlackboard.CurrentMicroGame = MicroGameType.None;
		ScreenManager.ShowScreen("GameIntro");
	}
	
	void OnBattingBtnClicked()
	{
		// The type must be set before TriggerMicroGame, which reads it. Each game button repeats
		// the same steps with the manager's Tutorial match.
		ScreenBlackboard.CurrentMicroGame = MicroGameType.Batting;
		DisableHudElement(m_tutorialManager.Menu);
		EnableHudElement(m_scoreboard);
		InitScoreboard(m_microGamesManager.Tutorial);
		TriggerMicroGame();
	}
	
	void OnPitchingBtnClicked()
	{
		ScreenBlackboard.CurrentMicroGame = MicroGameType.Pitching;
		DisableHudElement(m_tutorialManager.Menu);
		EnableHudElement(m_scoreboard);
		InitScoreboard(m_microGamesManager.Tutorial);
		TriggerMicroGame();
	}
	
	void OnCatchingBtnClicked()
	{
		ScreenBlackboard.CurrentMicroGame = MicroGameType.Catching;
		DisableHudElement(m_tutorialManager.Menu);
		EnableHudElement(m_scoreboard);
		InitScoreboard(m_microGamesManager.Tutorial);
		TriggerMicroGame();
	}
	
	void OnThrowingBtnClicked()
	{
		ScreenBlackboard.CurrentMicroGame = MicroGameType.Throwing;
		DisableHudElement(m_tutorialManager.Menu);
		EnableHudElement(m_scoreboard);
		InitScoreboard(m_microGamesManager.Tutorial);
		TriggerMicroGame();
	}

	#region tutorial btns

	void OnA_AdvancedBtnClicked()
	{
		// Each tier button sets the tier on the manager's TutorialManager and updates the
		// difficulty label to match.
		m_microGamesManager.TutorialManager.m_tutorialTier = ObjectPersistence.Tier.A_Advanced;
		m_tutorialDifficultyLabel.text = "Difficulty:\nA Advanced";
	}
	
	void OnAABtnClicked()
	{
		m_microGamesManager.TutorialManager.m_tutorialTier = ObjectPersistence.Tier.AA;
		m_tutorialDifficultyLabel.text = "Difficulty:\nAA";
	}

	void OnAAABtnClicked()
	{
		m_microGamesManager.TutorialManager.m_tutorialTier = ObjectPersistence.Tier.AAA;
		m_tutorialDifficultyLabel.text = "Difficulty:\nAAA";
	}

	void OnCYVERABtnClicked()
	{
		m_microGamesManager.TutorialManager.m_tutorialTier = ObjectPersistence.Tier.CYVERA;
		m_tutorialDifficultyLabel.text = "Difficulty:\nCYVERA";
	}

	#endregion
}
