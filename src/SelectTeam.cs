/*
 * Builds the player-creation screen, where the human player picks a team and a position and the
 * chosen defaults are applied to that player before the season is saved and the game starts.
 * OnShow starts a coroutine that reloads data, waits for any save to finish, then groups the
 * Cyvera-tier teams into one league table per league and division and wires the click handlers.
 * Team and position clicks share the selected-container fields: a first click selects and
 * refreshes the skill bars and the player, and a second click on the same item advances the
 * breadcrumb. CreatePlayer applies the choices, saves, sets the PlayerCreated preference and loads
 * the main menu over several frames.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MoreLinq;
using ObjectPersistence;

/// <summary>
/// Select team screen used to create the human player.
/// </summary>
public class SelectTeam : ScreenBase
{
	#region Prefabs and Nubs
	public TeamContainer teamContainerPrefab;

	public UITablePositioned leagueContainer;
	public GameObject leaguePrefab;

	public SkillContainer skillContainer;

	public BreadcrumbManager breadcrumbManager;
	#endregion
	
	private DataManager dataManager;
	
	/// <summary>
	/// Only teams whose tier is Tier.CYVERA, refilled on every show.
	/// </summary>
	private List<ITeam> teams;

	/// <summary>
	/// League table objects keyed by league and division, such as "National East", so teams of one
	/// division share a table; destroyed and rebuilt on each show.
	/// </summary>
	private Dictionary<string, GameObject> leagues;

	PlayerCreationStore playerCreationStore;
	/// <summary>
	/// Per-skill minimum and maximum across franchises, used to scale each team's skill average
	/// onto the skill bar.
	/// </summary>
	Dictionary<string, MinMax> franchiseSkillBounds;

	/// <summary>
	/// Every team container made during the current show; the click handler walks it to deselect
	/// the other teams.
	/// </summary>
	private List<TeamContainer> teamContainers = new List<TeamContainer>();
	private TeamContainer selectedTeamContainer;
	private PositionContainer selectedPositionContainer;

	[SerializeField]
	private UIPanel teamPanel;

	[SerializeField]
	private Transform positionContainerTable;
	
	[SerializeField]
	private ContentPanel contentPanel;
    
    [SerializeField]
    private CreatePlayerInfoPanel playerInfoPanel;

	// Transient events that allow other widgets to have access to our user interactions.
	public event EventHandler<EventArgs> TeamContainerClickedEvent;
	// Events.end

	protected override void OnShow()
	{
		TeamUI.UpdateUI();
		// Cleared here so clicks compare only against containers from this show; the old
		// containers are destroyed along with their league parents in the coroutine.
		teamContainers = new List<TeamContainer>();

		GameObject dataManagerGo = GameObject.Find("DataManager");
		dataManager = dataManagerGo.GetComponent<DataManager>();
        
		StartCoroutine(OnShowCoroutine());
	}

	private IEnumerator OnShowCoroutine()
	{
		// Data is reloaded first, and the team list is read only once any running save has
		// finished, so the screen does not show a half-written store.
		dataManager.Reinitialize();
        while (dataManager.IsSaving)
        {
            yield return new WaitForFixedUpdate();
        }

        teams = dataManager.TeamDataStore.GetTeams().Where(team => team.TeamTier == Tier.CYVERA).ToList();
		playerCreationStore = dataManager.PlayerCreationStore;
		franchiseSkillBounds = playerCreationStore.FranchiseSkillBounds;

		// Leagues from an earlier show are destroyed before rebuilding so that showing the screen
		// again does not duplicate the tables.
		if (leagues != null)
		{
			foreach (GameObject oldLeague in leagues.Values)
			{
				NGUITools.Destroy(oldLeague);
			}
		}
		leagues = new Dictionary<string, GameObject>();

		foreach (ITeam team in teams)
		{
			// Find the league container if it already exists, otherwise
			// create one for this team.
			string key = team.League + " " + team.Division;
			// The first team of each league and division creates and parents the table; later
			// teams of the same key reuse it.
			GameObject league = null;
			if (leagues.ContainsKey(key))
			{
				league = leagues[key];
			}
			else
			{
				// Create a league container.
				league = Instantiate(leaguePrefab) as GameObject;

				// Set the title of the league container.
				UILabel leagueNameLabel = league.GetComponentInChildren<UILabel>();
				leagueNameLabel.text = GetLeagueName(team);

				// Set the league container up as a UITablePositioned
				UITablePositioned table = league.AddComponent<UITablePositioned>();
				table.pivotPosition = UITablePositioned.PivotPosition.Center;
				table.columns = 1;

				league.transform.parent = leagueContainer.transform;
				league.transform.localScale = Vector3.one;
				league.transform.localPosition = Vector3.zero;
				leagues.Add(key, league);
			}

			// Add a team container to the league container.
			CreateTeamContainer(team, league.transform);
			// Reposition the team container
			UITablePositioned teamTable = league.GetComponent<UITablePositioned>();
			// Repositioning after every added team lays the table out again so it holds the full
			// column each time.
			teamTable.Reposition();
		}
        
        PositionContainer[] positionContainers = positionContainerTable.GetComponentsInChildren<PositionContainer>();
        for (int i = 0; i < positionContainers.Length; ++i)
        {
            PositionContainer positionContainer = positionContainers[i];
            // Subscribed here and removed in OnHide; keeping the two paired stops a second show
            // from firing the handler twice per click.
            positionContainer.PositionContainerClickedEventHandler += HandlePositionContainerClickedEvent;
        }
		// Layout is deferred to the end of the frame so the newly made tables are positioned
		// before the league container arranges them.
		StartCoroutine(RepositionLeageContainer());
	}
    
    protected override void OnHide()
    {
        PositionContainer[] positionContainers = positionContainerTable.GetComponentsInChildren<PositionContainer>();
        for (int i = 0; i < positionContainers.Length; ++i)
        {
            PositionContainer positionContainer = positionContainers[i];
            positionContainer.PositionContainerClickedEventHandler -= HandlePositionContainerClickedEvent;
        }

        breadcrumbManager.Hide();
        contentPanel.Hide();
    }
	
	/// <summary>
	/// Any league other than "National" (compared case-insensitively) is labelled AL; for example,
	/// League "national" and Division "East" give "NL EAST".
	/// </summary>
	private string GetLeagueName(ITeam team)
	{
		string leagueName = string.Empty;

		if(team.League.Equals("National", StringComparison.OrdinalIgnoreCase))
		{
			leagueName = "NL " + team.Division.ToUpper();
		}
		else
		{
			leagueName = "AL " + team.Division.ToUpper();
		}

		return leagueName;
	}

	private void CreateTeamContainer(ITeam team, Transform parent)
	{		
		TeamContainer teamContainer = Instantiate(teamContainerPrefab) as TeamContainer;
		teamContainer.transform.parent = parent;
		teamContainer.transform.localScale = Vector3.one;
		teamContainer.transform.localPosition = Vector3.one;

		teamContainer.TeamIconName = team.ShortName;
		teamContainer.FullTeamName = team.Location + " " + team.Name;
		teamContainer.Team = team;
		teamContainer.TeamContainerClickedEventHandler += HandleTeamContainerClickedEvent;

		teamContainers.Add(teamContainer);
	}
	
	/// <summary>
	/// Other teams are deselected by Id. A second click on the already selected container only
	/// advances the breadcrumb; a new team is selected, and its skill bars use the current position
	/// if one is already chosen.
	/// </summary>
	private void HandleTeamContainerClickedEvent(object sender, TeamContainerEventArgs e)
	{		
		TeamContainer teamContainer = (TeamContainer)sender;
		foreach (TeamContainer teamCont in teamContainers)
		{			
			if(teamCont.Team.Id != teamContainer.Team.Id)
			{
				teamCont.Selected = false;
			}
		}

		// Selected Team is being clicked again, go to the positions.
		if(selectedTeamContainer == teamContainer)
		{
			breadcrumbManager.OnPositionIconClicked();
		}
		// New Team has been selected, reset breadcrumb .
		else
		{
			AudioController.Play("UI_Toggle", 1.0f, 0, 0);

			teamContainer.Selected = true;
			selectedTeamContainer = teamContainer;

			breadcrumbManager.ActivateState(BreadcrumbManager.BreadcrumbState.Position);

			ITeam team = e.Team;
			breadcrumbManager.TeamIconSpriteName = team.ShortName;

			string positionId = null;
			if (selectedPositionContainer != null)
			{
				positionId = selectedPositionContainer.positionId;	
			}
			
			UpdateSkillBars(team, positionId);
			UpdatePlayer();
		}
	}
    
    /// <summary>
    /// Handles position clicks the same way as team clicks, but it reads
    /// selectedTeamContainer.Team, so a team must have been selected before a new position is
    /// chosen.
    /// </summary>
    private void HandlePositionContainerClickedEvent(object sender, PositionContainerEventArgs e)
    {
        PositionContainer positionContainer = (PositionContainer)sender;
		PositionContainer[] positionContainers = positionContainerTable.GetComponentsInChildren<PositionContainer>();
		foreach (PositionContainer posContainer in positionContainers)
		{
			if(posContainer.positionId != positionContainer.positionId)
			{
				posContainer.Selected = false;
			}
		}

		// Selected Position is being clicked again, advance to user information
		if (selectedPositionContainer == positionContainer)
		{
			breadcrumbManager.OnPlayerInfoIconClicked();
		}
		// New Position has been selected, reset breadcrumb
		else
		{
			AudioController.Play("UI_Toggle", 1.0f, 0, 0);

			positionContainer.Selected = true;
			selectedPositionContainer = positionContainer;

			breadcrumbManager.ActivateState(BreadcrumbManager.BreadcrumbState.PlayerInfo);
			// The position icon is cleared on each new selection.
			breadcrumbManager.PositionIconSpriteName = string.Empty;

			string positionId = e.PositionID;
			UpdateSkillBars(selectedTeamContainer.Team, positionId);
			UpdatePlayer();
		}
    }

    /// <summary>
    /// For each skill of the team's franchise entry, the bar shows the team average times a
    /// position multiplier, which is 0.5 when no position is chosen. The player's skill is set only
    /// once a position is known, using the advanced-tier multiplier as well.
    /// </summary>
    private void UpdateSkillBars(ITeam team, string position)
    {
        IPlayer player = CYVERAGameState.Instance.HumanPlayer;

        // First throws if no franchise ID parses to this team's franchise Id, and int.Parse throws
        // on a non-numeric ID.
        PlayerCreationObject creationTeamStats = playerCreationStore.Franchises.Values
                                                         .Where(creationObj => int.Parse(creationObj.ID) == team.TeamFranchise.Id)
                                                         .ToList().First();

        PlayerCreationObject creationPosStats = null;
        if( !string.IsNullOrEmpty(position))
        {
            creationPosStats = playerCreationStore.Positions.Values
                                                .Where(creationObj => creationObj.ID == position)
                                                .ToList().First();
        }

        // The tier entry is always the advanced tier, the same tier BeginGame switches the game
        // to.
        var creationTierStats = playerCreationStore.Tiers.Values
                                                .Where(creationObj => creationObj.ID == Tier.A_Advanced.ToString())
                                                .ToList().First();

        foreach (string key in creationTeamStats.Skills.Keys)
        {            
            float teamSkill = creationTeamStats.Skills[key].Average;
            float teamMinSkillValue = franchiseSkillBounds[key].Min;
            float teamMaxSkillValue = franchiseSkillBounds[key].Max;

            float positionSkillMult = 0.5f;
            if( !string.IsNullOrEmpty(position))
            {
                positionSkillMult = creationPosStats.Skills[key].Average;
            }
           
            // Scales the team value into 0.05–1.0 across the franchise bounds, then applies the
            // position factor. For example, teamSkill 0.6 with bounds 0.2–1.0 gives 0.4/0.8 = 0.5,
            // times 0.95 is 0.475, plus 0.05 is 0.525, and with no position (0.5) the result is
            // 0.2625.
            float normalizedSkill = (((teamSkill - teamMinSkillValue) / (teamMaxSkillValue - teamMinSkillValue) * SkillMultiplier) + MinSkillValue) * positionSkillMult;
            skillContainer.SetSkillValue(key, teamSkill * positionSkillMult, normalizedSkill);

            // Skip creating the Age skill.  Age skill is the base skill.
            if(key == "AGE")
            {
                // AGE still gets its bar above, but it is not written to the player.
                continue;
            }

            // Update the player's skills with the team selected/position defaults.
            Skill skillToSet = player.GetSkill((SkillType)System.Enum.Parse(typeof(SkillType), key));

            if (skillToSet != null && !string.IsNullOrEmpty(position))
            {
                float tierSkillMult = creationTierStats.Skills[key].Average;
                // The team, position and tier product is turned into a level and then a raw value,
                // and the int cast drops any fraction.
                skillToSet.RawValue = (int)Skill.LevelToRawValue((teamSkill*positionSkillMult) * tierSkillMult);
            }
        }
    }
    #region Coroutines

    private const float MinSkillValue = 0.05f;
    private const float SkillMultiplier = 0.95f;
    private IEnumerator RepositionLeageContainer()
	{
		// Waiting until the end of the frame lets the tables built this frame settle before the
		// outer reposition and the reset of the creation panels.
		yield return new WaitForEndOfFrame();

		leagueContainer.Reposition();
        playerInfoPanel.ResetCreation();
        breadcrumbManager.ResetCreation();
        breadcrumbManager.Show();
		contentPanel.TransitionToFranchisePanel();
	}
    #endregion

    #region public methods
    // updates the player information on the human player's team
    public void UpdatePlayer()
    {
		IPlayer player = CYVERAGameState.Instance.HumanPlayer;
		ITeam team = player.Team;

		// if the selected team is different than the player's team, then update both the swap out player and human player
		if( team.Id != selectedTeamContainer.Team.Id )
		{
			IPlayer swapPlayer = selectedTeamContainer.Team.GetPlayersByRole(player.Role)[0];
			swapPlayer.ChangeTeam(player.Team);
			player.ChangeTeam(selectedTeamContainer.Team);

			TeamUI.UpdateUI();
		}

		PlayerRole prevRole = player.Role;
		// Update the role if it's different from before
		if( selectedPositionContainer != null )
		{
			if (prevRole != selectedPositionContainer.Role)
			{
				// The role swap runs after any team change, so it affects the human player's new
				// team.
				player.Team.GetPlayersByRole(selectedPositionContainer.Role)[0].Role = prevRole;
				player.Role = selectedPositionContainer.Role;
			}
		}
		
		// Update the player's name
		player.Name = playerInfoPanel.FirstName + " " + playerInfoPanel.LastName;		
    }
    
    /// <summary>
    /// UpdatePlayer runs first so that the stats are initialized for the final role and team before
    /// saving.
    /// </summary>
    public void CreatePlayer()
    {
        UpdatePlayer();
		CYVERAGameState.Instance.HumanPlayer.InitializeStatsForPosition();
		
		StartCoroutine(SaveAndWait());
    }
	
	private IEnumerator SaveAndWait()
	{
		dataManager.SaveSeason();
        while (dataManager.IsSaving)
        {
            yield return new WaitForFixedUpdate();
        }
		
		// The created flag is written only after the save has finished, so it is not set while the
		// season save is still in progress.
		PlayerPrefs.SetInt("PlayerCreated", 1);
        PlayerPrefs.Save();
        
		yield return StartCoroutine(BeginGame());
	}
	
	/// <summary>
	/// Each yield gives a frame between steps, so the loading screen can appear and the caches fill
	/// without one long stall.
	/// </summary>
	private IEnumerator BeginGame()
	{
		ScreenManager.ShowLoadingScreen();
		yield return null;
		
		// Cache player stuff.
		UiAssetCache.CachePlayerUniform();
		yield return null;

		// The tier changes before the team logo is cached, so the logo is read after the change.
		CYVERAGameState.Instance.ChangeTier(Tier.A_Advanced);
		UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
		yield return null;
		
		ScreenManager.ShowScreen("MainMenu", new object[0]);
		ScreenManager.HideLoadingScreen();

		NGUITools.SetActive(gameObject, false);
	}
    #endregion
}
