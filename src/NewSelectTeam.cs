/*
 * Runs the new-career setup screen, where the player picks a franchise, a position, a name and a
 * skin tone across three tabs switched by header buttons. The choices are kept in selectedTeam,
 * selectedRole and selectedSkinTone. Each team, role or skin change is pushed at once into the
 * shared human player through UpdatePlayer, which swaps roster spots and roles, while
 * UpdateSkillBars previews skill bars from the player creation store. Tabs unlock in order:
 * position after a team, player info after a role. Confirming applies final stats, gear and skill
 * scaling, saves, and then starts the game through a coroutine chain that replaces this screen
 * group.
 */
using UnityEngine;
using ObjectPersistence;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Coroutine = System.Collections.IEnumerator;

public class NewSelectTeam : ScreenBase
{
	#region Exposed fields
	[SerializeField] private BoxButton franchiseButton;
	[SerializeField] private BoxButton positionButton;
	[SerializeField] private BoxButton playerInfoButton;
	[SerializeField] private TransitionTargets contentTransition;
	[SerializeField] private STFranchisePanel franchisePanel;
	[SerializeField] private STPositionPanel positionPanel;
	[SerializeField] private STPlayerInfoPanel playerInfoPanel;
	[SerializeField] private GameObject HeaderPanel;
	[SerializeField] private UITexture franchiseLogo;
	[SerializeField] private TransitionTargets skillsTransition;
	[SerializeField] private Color defaultNameColor = Color.white;
	#endregion

	#region Private fields
	/// <summary>
	/// Set once Populate finishes, so later shows skip the reload and instead reset the panels'
	/// selections by broadcast.
	/// </summary>
	private bool populated;
	/// <summary>
	/// Null until a franchise is picked; UpdatePlayer dereferences it, so it must be assigned
	/// before that method runs.
	/// </summary>
	private ITeam selectedTeam;
	/// <summary>
	/// Null means no position is chosen; a PlayerRole.None selection is stored as null rather than
	/// as None.
	/// </summary>
	private PlayerRole? selectedRole;
	/// <summary>
	/// Assigned in OnShow; UpdateSkillBars reads its Franchises, Positions and Tiers, so it must
	/// run after OnShow.
	/// </summary>
	private PlayerCreationStore playerCreationStore;
	private Dictionary<string, MinMax> franchiseSkillBounds;
	private SkinTone selectedSkinTone = SkinTone.Lightest;
	
	private static readonly float MinSkillValue = 0.05f;
	private static readonly float SkillMultiplier = 0.95f;
	
	//skill container
	[SerializeField] GroupedSkillContainer skillContainer;
    #region Banner
	[SerializeField] UILabel firstNameLabel;
	[SerializeField] UILabel lastNameLabel;
	[SerializeField] UISprite lightSkinToneCheck;
	[SerializeField] UISprite mediumSkinToneCheck;
	[SerializeField] UISprite darkSkinToneCheck;
	[SerializeField] UISprite lightSkinToneFrame;
	[SerializeField] UISprite mediumSkinToneFrame;
	[SerializeField] UISprite darkSkinToneFrame;
    #endregion
	#endregion

	#region ScreenBase implementation
	protected override void OnShow()
	{
		HeaderPanel.SetActive(false);
		
		Background.Show(Background.Opacity.Dim);
		
		contentTransition.ForceToTarget("HideRight");
		skillsTransition.ForceToTarget("Hide");
		
		franchiseLogo.gameObject.SetActive(false);
		
		franchiseButton.GetComponent<ButtonWrapper>().Text = "CHOOSE FRANCHISE";
		positionButton.GetComponent<ButtonWrapper>().Text = "CHOOSE POSITION";
		playerInfoButton.GetComponent<ButtonWrapper>().Text = "PLAYER INFO";	
		
		Vector2 buttonSize = franchiseButton.GetComponent<ButtonWrapper>().Size;
		// Each of the three header buttons takes a third of the screen width. For example, a width
		// of 960 gives 320 per button, with the franchise button at x-320 and the info button at
		// x+320 around the position button.
		buttonSize.x = ScreenManager.ScreenDipWidth / 3f;
		
		franchiseButton.GetComponent<ButtonWrapper>().Size = buttonSize;
		positionButton.GetComponent<ButtonWrapper>().Size = buttonSize;
		playerInfoButton.GetComponent<ButtonWrapper>().Size = buttonSize;
		
		Vector3 franchisePos = positionButton.transform.localPosition;
		Vector3 playerInfoPos = positionButton.transform.localPosition;
		
		franchisePos.x -= buttonSize.x;
		playerInfoPos.x += buttonSize.x;
		
		franchiseButton.transform.localPosition = franchisePos;
		playerInfoButton.transform.localPosition = playerInfoPos;
		
		// Reset every selection so a repeated show starts from a blank player choice, with the
		// lightest tone checked to match selectedSkinTone.
		selectedTeam = null;
		selectedRole = null;
		selectedSkinTone = SkinTone.Lightest;
		lightSkinToneCheck.gameObject.SetActive(true);
		mediumSkinToneCheck.gameObject.SetActive(false);
		darkSkinToneCheck.gameObject.SetActive(false);
		lightSkinToneFrame.gameObject.SetActive(true);
		mediumSkinToneFrame.gameObject.SetActive(false);
		darkSkinToneFrame.gameObject.SetActive(false);
		
		playerCreationStore = DataManager.Instance.PlayerCreationStore;
		
		franchiseSkillBounds = playerCreationStore.FranchiseSkillBounds;
		skillContainer.SetSkillValue(SkillGroupType.Batting, 0f);
		skillContainer.SetSkillValue(SkillGroupType.Fielding, 0f);
		skillContainer.SetSkillValue(SkillGroupType.Pitching, 0f);
		skillContainer.SetSkillValue(SkillGroupType.Running, 0f);
		
		// The first show loads data and panel contents; later shows only reset button states and
		// tell the panels to clear their team and role highlights.
		if(!populated)
		{
			StartCoroutine(Populate(true));
		}
		else
		{
			franchiseButton.SetState(BoxButton.eButtonState.Focused);
			positionButton.SetState(BoxButton.eButtonState.Disabled);
			playerInfoButton.SetState(BoxButton.eButtonState.Disabled);
			
			HeaderPanel.SetActive(true);
			
			franchisePanel.BroadcastMessage("OnClearTeam", SendMessageOptions.DontRequireReceiver);
			positionPanel.BroadcastMessage("OnRoleChanged", PlayerRole.None, SendMessageOptions.DontRequireReceiver);
		}
		
		// Runs on every show, and its OK handler opens the franchise tab, so the flow always
		// starts at step one.
		StartCoroutine(ShowIntroPopup());
	}

	private Coroutine ShowIntroPopup()
	{
		// The half-second delay lets the screen and its transitions settle before the modal
		// appears.
		yield return new WaitForSeconds (0.5f);

		ModalPopup popup = PopupFactory.CreateModalPopup("Start your career as a minor league prospect for your favorite CYVERA Franchise.\n\nThe road to the big leagues is tough, but with training, dedication and the right gear you could be a Franchise MVP in no time.", "Welcome to Franchise MVP", PopupFactory.DefaultSize, PopupButtons.OK, UIWidget.Pivot.Center);
		popup.captionLabel.pointSize = 10;
		popup.captionLabel.MakePixelPerfect();
		StartCoroutine (popup.GetResult (result => {
			popup.Close ();
			OnFranchiseClicked ();
			HeaderPanel.SetActive (true);
		}));
	}
	#endregion

	#region Private methods
	private Coroutine Populate(bool showButtons)
	{
		// The label popup is shown before the first yield so it is drawn before the blocking
		// reinitialize call.
		PopupFactory.CreateLabelPopup("Working...", 30, "Failed somehow!");
		
		yield return null;
		
		DataManager.Instance.Reinitialize();
		
		while(DataManager.Instance.IsSaving) yield return null;
		
		// The franchise panel is filled before the position panel, each awaited in turn.
		yield return franchisePanel.Populate();
		yield return positionPanel.Populate();
		
		yield return new WaitForSeconds(0.3f);
		
		PopupFactory.CloseAllLabelPopups();
		
		populated = true;
		
		if(showButtons)
		{
			franchiseButton.SetState(BoxButton.eButtonState.Focused);
			positionButton.SetState(BoxButton.eButtonState.Disabled);
			playerInfoButton.SetState(BoxButton.eButtonState.Disabled);
		}
	}
	
	public void OnTeamSelected(ITeam team)
	{
		// Tapping the already-selected team acts as a confirm and moves on to the position tab
		// without changing anything.
		if(team == selectedTeam)
		{
			AudioController.Play("UI_Panel");
			AudioController.Play("UI_Toggle");
			OnPositionClicked();
			return;
		}
		else
		{
			franchisePanel.BroadcastMessage("OnTeamChanged", team, SendMessageOptions.DontRequireReceiver);
		}
		
		AudioController.Play("UI_Button_Down");
			
		// selectedTeam must be set before UpdatePlayer, which reads selectedTeam.Id to decide
		// whether to move the human player.
		selectedTeam = team;
		UpdatePlayer();
		
		// The team logo takes the button's place, so its text is blanked.
		franchiseButton.GetComponent<ButtonWrapper>().Text = string.Empty;
		franchiseLogo.mainTexture = UiAssetCache.LoadTeamLogo(team);
		franchiseLogo.gameObject.SetActive(true);
		
		positionButton.SetState(BoxButton.eButtonState.Enabled);
		
		if(selectedRole.HasValue)
			UpdateSkillBars(selectedTeam, selectedRole.Value.ToString());
		UpdateSkillBars(selectedTeam, null);		
	}
	
	public void OnPositionSelected(PlayerRole role)
	{
		// Tapping the selected role again acts as a confirm and advances to the player info tab. A
		// None tap with no role selected does not match, because null differs from None, so it
		// clears as usual.
		if(role == selectedRole)
		{
			AudioController.Play("UI_Panel");
			AudioController.Play("UI_Toggle");
			OnPlayerInfoClicked();
			return;
		}
		else
		{
			positionPanel.BroadcastMessage("OnRoleChanged", role, SendMessageOptions.DontRequireReceiver);
		}
		
		// None clears the role and restores the prompt text. Other roles show their localized
		// name, looked up with the key "PlayerRole_" plus the enum name.
		if(role == PlayerRole.None)
		{
			selectedRole = null;
			positionButton.GetComponent<ButtonWrapper>().Text = "CHOOSE POSITION";
		}
		else
		{
			AudioController.Play("UI_Button_Down");
			
			selectedRole = role;
			positionButton.GetComponent<ButtonWrapper>().Text = Language.Get(string.Format("PlayerRole_{0}", role)).ToUpper();
		}
		
		UpdatePlayer();
		
		// Player info can only be reached once a role exists.
		if(selectedRole.HasValue)
			playerInfoButton.SetState(BoxButton.eButtonState.Enabled);
		else
			playerInfoButton.SetState(BoxButton.eButtonState.Disabled);
		
		UpdateSkillBars(selectedTeam, (selectedRole == null)? null : selectedRole.Value.ToString());
	}
	
	private void OnFranchiseClicked()
	{
		franchiseButton.SetState(BoxButton.eButtonState.Focused);
		// The position tab stays disabled until a team has been chosen, and player info until a
		// role has.
		positionButton.SetState(selectedTeam == null ? BoxButton.eButtonState.Disabled : BoxButton.eButtonState.Enabled);
		playerInfoButton.SetState(!selectedRole.HasValue ? BoxButton.eButtonState.Disabled : BoxButton.eButtonState.Enabled);
		
		contentTransition.TransitionToTarget("Franchise");
		skillsTransition.TransitionToTarget("Show");
		
		NavigationBar.Hide();
		// Input is unblocked here, and likewise in the other tab handlers, after the content
		// transition is started.
		ScreenManager.Instance.BlockInput = false;
		
		// With no position, the bars preview franchise and tier values only.
		if(selectedTeam != null)
			UpdateSkillBars(selectedTeam, null);
	}
	
	private void OnPositionClicked()
	{
		franchiseButton.SetState(BoxButton.eButtonState.Enabled);
		positionButton.SetState(BoxButton.eButtonState.Focused);
		playerInfoButton.SetState(!selectedRole.HasValue ? BoxButton.eButtonState.Disabled : BoxButton.eButtonState.Enabled);
		
		contentTransition.TransitionToTarget("Position");
		skillsTransition.TransitionToTarget("Show");
		
		NavigationBar.Hide();
		ScreenManager.Instance.BlockInput = false;
		// Both checks are kept, but a stored None never occurs, since OnPositionSelected stores
		// None as null.
		if(selectedRole!=null && selectedRole != PlayerRole.None)
			UpdateSkillBars(selectedTeam, selectedRole.Value.ToString());
	}
	
	private void OnPlayerInfoClicked()
	{
		franchiseButton.SetState(BoxButton.eButtonState.Enabled);
		positionButton.SetState(BoxButton.eButtonState.Enabled);
		playerInfoButton.SetState(BoxButton.eButtonState.Focused);
		
		contentTransition.TransitionToTarget("PlayerInfo");
		// Skill bars are hidden on the info tab, and the navigation bar with the confirm button is
		// shown instead.
		skillsTransition.TransitionToTarget("Hide");
		
		ShowNavBar();
		
		ScreenManager.Instance.BlockInput = false;
	}
	
	/// <summary>
	/// Previews the starting skill bars for the chosen team and, when a position is given, also
	/// writes the player's raw skill values. First() throws when no franchise, position or tier
	/// entry matches, so every franchise Id and role name must have a creation entry.
	/// </summary>
	private void UpdateSkillBars(ITeam team, string position)
	{
		IPlayer player = CYVERAGameState.Instance.HumanPlayer;
		
		// The franchise entry is matched by parsing its string ID as an int, so a non-numeric ID
		// throws during the parse.
		PlayerCreationObject franchiseSkillData = playerCreationStore.Franchises.Values
			.Where(creationObj => int.Parse(creationObj.ID) == team.TeamFranchise.Id)
			.ToList()
			.First();
		
		PlayerCreationObject positionSkillData = null;
		if(!string.IsNullOrEmpty(position))
		{
			positionSkillData = playerCreationStore.Positions.Values
				.Where(creationObj => creationObj.ID == position)
				.ToList()
				.First();
		}
		
		// The tier is fixed to A_Advanced, the same tier BeginGame switches the player into.
		PlayerCreationObject tierData = playerCreationStore.Tiers.Values
			.Where(creationObj => creationObj.ID == Tier.A_Advanced.ToString()).ToList().First();
		
		foreach(SkillGroupType skillGroupType in Enums.Get<SkillGroupType>())
		{
			// None and Catching groups get no bar and no skill writes.
			if(skillGroupType == SkillGroupType.None || skillGroupType == SkillGroupType.Catching) continue;
			
			SkillType[] skillsInGroup = SkillGroup.SkillsForGroup[skillGroupType];
			// Each group's averages are read under the name of its first skill, so the creation
			// data must have entries keyed by that skill.
			string uiSkillsKey = skillsInGroup[0].ToString();
			
			float franchiseValue = franchiseSkillData.Skills[uiSkillsKey].Average;
			float lowerBound = 4f;
			float upperBound = 30f;
			float positionValue = 0.5f;
			float tierValue = tierData.Skills[uiSkillsKey].Average;
			
			// Without a position the product is franchise times tier, with a narrower range. For
			// example, a product of 24.625 gives (24.625-21.25)/6.75 = 0.5. With a position, a
			// product of 17 gives (17-4)/26 = 0.5.
			if(!string.IsNullOrEmpty(position))
				positionValue = positionSkillData.Skills[uiSkillsKey].Average;
			else
			{
				positionValue = 1f;
				lowerBound = 21.25f;
				upperBound = 28f;	
			}
			
			//just for the players display
			float value = ((franchiseValue * positionValue * tierValue) - lowerBound) / (upperBound - lowerBound);
			skillContainer.SetSkillValue(skillGroupType, value);
			
			//now for the player data
			foreach(SkillType skillType in skillsInGroup)
			{
				Skill playerSkill = player.GetSkill(skillType);
				
				// Player skills are written only once a position is known, and only for skills the
				// player actually has.
				if(playerSkill == null || string.IsNullOrEmpty(position))
					continue;
				
				playerSkill.RawValue = (int)Skill.LevelToRawValue(franchiseValue * positionValue * tierValue);
			}

		}
	}
	
	public void UpdatePlayer()
	{
		IPlayer humanPlayer					= CYVERAGameState.Instance.HumanPlayer;
		ITeam previousTeam					= humanPlayer.Team;

		// Moving teams takes the first player in the human's current role from the selected team
		// and sends him to the human's old team, so both rosters keep that role filled. The index
		// throws if the team has nobody in that role.
		if(previousTeam.Id != selectedTeam.Id)
		{
			IPlayer player = selectedTeam.GetPlayersByRole(humanPlayer.Role)[0];
			player.ChangeTeam(humanPlayer.Team);
			humanPlayer.ChangeTeam(selectedTeam);
			// A designated hitter role is cleared when the new team is not an American League team,
			// and the position panel is told the role that remains.
			if (selectedRole != null && selectedTeam.LeagueEnum != eLeague.American && selectedRole.Value == PlayerRole.DesignatedHitter)
			{
				selectedRole = null;
				// With selectedRole already null, this nested call sees None as a change and
				// clears the position button. Its own UpdatePlayer call finds the human already on
				// selectedTeam, so the team branch does not run again.
				this.OnPositionSelected(PlayerRole.None);
			}
			positionPanel.BroadcastMessage("OnRoleChanged", selectedRole==null?PlayerRole.None:selectedRole.Value, SendMessageOptions.DontRequireReceiver);
		}
		
		// Read after any team move, so the role swap happens within the new team.
		PlayerRole originalRole = humanPlayer.Role;
		if (selectedRole != null)
		{
			if (originalRole != selectedRole)
			{
				// Need to do a swap here since we cant mess with existing card,
				// place orginal role on selected role guy, then relocate human
				humanPlayer.Team.GetPlayersByRole(selectedRole.Value)[0].Role = originalRole;
				humanPlayer.Role = selectedRole.Value;
			}
		}
		// The name is rebuilt from the panel on every update, so empty fields give a single space.
		humanPlayer.Name = playerInfoPanel.FirstName + " " + playerInfoPanel.LastName;
		lastNameLabel.color = defaultNameColor;
		firstNameLabel.color = defaultNameColor;
			
		humanPlayer.Tone  = selectedSkinTone;
		// All checks and frames are hidden first, then only the pair for the current tone is
		// shown; a tone outside the three cases leaves all of them hidden.
		lightSkinToneCheck.gameObject.SetActive(false);
		mediumSkinToneCheck.gameObject.SetActive(false);
		darkSkinToneCheck.gameObject.SetActive(false);
		
		lightSkinToneFrame.gameObject.SetActive(false);
		mediumSkinToneFrame.gameObject.SetActive(false);
		darkSkinToneFrame.gameObject.SetActive(false);
		switch (selectedSkinTone) 
		{
		case SkinTone.Lightest:
			lightSkinToneCheck.gameObject.SetActive(true);
			lightSkinToneFrame.gameObject.SetActive(true);
			break;
		case SkinTone.Light:
			mediumSkinToneCheck.gameObject.SetActive(true);
			mediumSkinToneFrame.gameObject.SetActive(true);
			break;
		case SkinTone.LeastLight:
			darkSkinToneCheck.gameObject.SetActive(true);	
			darkSkinToneFrame.gameObject.SetActive(true);
			break;
		}
	}

	private void SetStartingGearAndItems()
	{
		IPlayer human = CYVERAGameState.Instance.HumanPlayer;
		// Four equipment IDs by default, replaced by role-specific sets for pitchers and catchers.
		int[] itemIds = new int[4] { 43, 54, 66, 0 };
		switch (human.Role)
		{
			case PlayerRole.Pitcher:
				itemIds = new int[4] { 31, 54, 65, 10 };
			break;
			case PlayerRole.Catcher:
				itemIds = new int[4] { 43, 52, 66, 0 };
			break;
		}
		// Item 0 is added to the inventory and placed in slot 0 for every role.
		Item item = DataManager.Instance.ItemStore.GetItemById(0);
		CYVERAGameState.Instance.AddItem(item);
		CYVERAGameState.Instance.SetItemToSlot(item, 0);

		foreach (int id in itemIds)
		{
			Equipment boughtEquipment = DataManager.Instance.EquipmentStore.GetEquipmentByID(id);
			Equipment equipment = CYVERAGameState.Instance.PurchaseEquipment(boughtEquipment);
	        // Any worn equipment of the same type is taken off before the purchased copy is put
	        // on, so each type ends up with just the new piece.
	        CYVERAGameState.Instance.TakeOffEquipmentByType(boughtEquipment.EquipmentType);
			CYVERAGameState.Instance.PutOnEquipment(equipment);
		}
	}

	private void OnLightSkinClicked()
	{
		selectedSkinTone = SkinTone.Lightest;
		UpdatePlayer();
	}
	
	private void OnMediumSkinClicked()
	{
		selectedSkinTone = SkinTone.Light;
		UpdatePlayer();
	}
	
	private void OnDarkSkinClicked()
	{
		selectedSkinTone = SkinTone.LeastLight;
		UpdatePlayer();
	}
	
	public void ShowNavBar()
	{
		// Confirm is enabled only when both first and last name are non-empty.
		bool hasName = !string.IsNullOrEmpty(playerInfoPanel.FirstName) && !string.IsNullOrEmpty(playerInfoPanel.LastName);
		NavigationBar.Show
		(
			null,
			null,
			null,
			new NavigationBar.NavBarButtonData(gameObject, "OnNextClicked", "CONFIRM", "Next", false, hasName ? BoxButton.eButtonState.Enabled : BoxButton.eButtonState.Disabled),
			false
		);
	}
	
	public void OnNextClicked()
	{
		PopupFactory.CreateLabelPopup("Starting game...", 1000, "Failed!");
		// The order matters: UpdatePlayer applies the final name and tone, stats are initialized
		// for the final role, and skills are scaled only after UpdateSkillBars has written them.
		UpdatePlayer();
		CYVERAGameState.Instance.HumanPlayer.InitializeStatsForPosition();
		// The starting value is the ceiling of max times percentage, so any fraction rounds up to
		// a full point.
		CYVERAGameState.Instance.HumanPlayer.Energy = Mathf.CeilToInt(Constants.MaxEnergy * Constants.NewGameEnergyPercentage);
		CYVERAGameState.Instance.HumanPlayer.Form = Mathf.CeilToInt(Constants.MaxForm * Constants.NewGameFormPercentage);
		SetHumanPlayerSkills();
		SetStartingGearAndItems();		
	
		Dictionary<string,string> parameters;
		parameters = new Dictionary<string, string>() { { FlurryEvents.Chosen_Skintone, selectedSkinTone.ToString() } };
		FlurryEvents.LogEvent(FlurryEvents.Player_Skintone,parameters);
		
		parameters = new Dictionary<string, string>() { { FlurryEvents.Chosen_Team, selectedTeam.Name } };
		FlurryEvents.LogEvent(FlurryEvents.Player_Team,parameters);
		
		parameters = new Dictionary<string, string>() { { FlurryEvents.Chosen_Position, selectedRole.ToString() } };
		FlurryEvents.LogEvent(FlurryEvents.Player_Position,parameters);		
		// Started on the screen manager rather than on this component, because BeginGame
		// deactivates this GameObject and Unity stops coroutines running on an inactive object.
		ScreenManager.Instance.StartCoroutine(SaveAndWait());
	}

	private void SetHumanPlayerSkills()
	{
            // Every listed skill is scaled to 60 percent and rounded. For example, a raw value of
            // 45 becomes 27.
            float modifier = 0.6f;
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.BLK).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.BLK).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CAT).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CAT).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CON).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CON).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CTL).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CTL).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CUR).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.CUR).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.JMP).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.JMP).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.POW).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.POW).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.RCV).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.RCV).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.SIG).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.SIG).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.SLD).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.SLD).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.SPD).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.SPD).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.STL).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.STL).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.THR).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.THR).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.VEL).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.VEL).RawValue * modifier);
            CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.VIS).RawValue = Mathf.RoundToInt(CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.VIS).RawValue * modifier);
	}

	Coroutine SaveAndWait()
	{
		ScreenManager.ShowLoadingScreen();
		DataManager.Instance.SaveSeason();
		
		while(DataManager.Instance.IsSaving) yield return null;
	
		//Some values may have changed while waiting here.
		CYVERAGameState.Instance.MLBucks = long.Parse(PlayerPrefs.GetString("mlbucks", CYVERAGameState.Instance.MLBucks.ToString()));
		PlayerPrefs.DeleteKey("mlbucks");
		
		CYVERAGameState.Instance.InGameCurrency = long.Parse(PlayerPrefs.GetString("mlbcoins", CYVERAGameState.Instance.InGameCurrency.ToString()));
		PlayerPrefs.DeleteKey("mlbcoins");
		
		CYVERAGameState.Instance.PushToken = PlayerPrefs.GetString("pushtoken", CYVERAGameState.Instance.PushToken);
		PlayerPrefs.DeleteKey("pushtoken");
		
		CYVERAGameState.Instance.HasCoinDoubler = bool.Parse(PlayerPrefs.GetString("coindoubler", CYVERAGameState.Instance.HasCoinDoubler.ToString()));
		PlayerPrefs.DeleteKey("coindoubler");
		
		CYVERAGameState.Instance.HasMLBuckDoubler = bool.Parse(PlayerPrefs.GetString("mlbuckdoubler", CYVERAGameState.Instance.HasMLBuckDoubler.ToString()));
		PlayerPrefs.DeleteKey("mlbuckdoubler");
		
		//Needed to tell if create player screen should be shown on login.	
		PlayerPrefs.SetInt("PlayerCreated", 1);
		
		// Flushes the deletions and the flag to disk before the game starts.
		PlayerPrefs.Save();
		
		yield return ScreenManager.Instance.StartCoroutine(BeginGame());
	}
	
	Coroutine BeginGame ()
	{
		PopupFactory.CloseAllLabelPopups();
		
		// This screen is hidden before the caching work, and a frame is yielded between each heavy
		// step.
		NGUITools.SetActive(gameObject, false);
		
		yield return null;
		
		UiAssetCache.CachePlayerUniform ();
		
		yield return null;
		
		CYVERAGameState.Instance.ChangeTier(Tier.A_Advanced);
		if (CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher)
		{
			// A new pitcher is subbed out for his first games
			CYVERAGameState.Instance.GamesToSkip = 3;
			// GamesLeftToSkip starts at zero in both branches; only GamesToSkip differs by role.
			CYVERAGameState.Instance.GamesLeftToSkip = 0;
		}
		else
		{
			CYVERAGameState.Instance.GamesToSkip = 0;
			CYVERAGameState.Instance.GamesLeftToSkip = 0;
		}
		
		UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
		
		yield return null;
        // Replace mode swaps out the current screen group, this screen included.
        ScreenManager.LoadScreenGroup("MainScreenGroup", ScreenManager.LoadMode.Replace);
	}
	#endregion
}
