/*
 * Standalone menu for launching micro games. Each button handler sends a named launch event to the
 * inherited state machine. The menu panel is disabled while a game runs and enabled again when it
 * completes.
 */
using UnityEngine;

public class MicroGamesStandalone : MicroGames
{
	private UIPanel m_uiMenuPanelScript;

	public override void OnAwake()
	{
		base.OnAwake();
		// Runs after the base setup and takes the first UIPanel found on this object or its
		// children.
		m_uiMenuPanelScript = GetComponentInChildren<UIPanel>();
	}

    void OnThrowingGameBtnClicked()
    {
        m_microGamesManagerFSM.SendEvent("LaunchThrowingGame");        
    }

    void OnCatchingGameBtnClicked()
    {
        m_microGamesManagerFSM.SendEvent("LaunchCatchingGame");        
    }

    void OnBattingGameBtnClicked()
    {
        m_microGamesManagerFSM.SendEvent("LaunchBattingGame");        
    }

    void OnPitchingGameBtnClicked()
    {
        m_microGamesManagerFSM.SendEvent("LaunchPitchingGame");        
    }

	/* OVERRIDDEN MIRCOGAME CALLBACKS */
	public override void MicroGameStart()
	{
		// Hides the menu so its input does not compete with the running game.
		m_uiMenuPanelScript.enabled = false;
	}

	public override void MicroGameComplete()
	{
		m_uiMenuPanelScript.enabled = true;
	}
}
