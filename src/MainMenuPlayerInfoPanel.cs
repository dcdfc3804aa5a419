/*
 * Main-menu panel with the human player's name, short role, overall rating, team logo and four
 * career tier bars. OnEnable snaps the TransitionTargets to Hide and sets the Show target just
 * below the currency bar. OnShow refreshes the data and moves to Show; OnHide moves back to Hide.
 */
using UnityEngine;
using ObjectPersistence;

public class MainMenuPlayerInfoPanel : MonoBehaviour {
	
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel positionLabel;
	[SerializeField]
	private UILabel ovrValue;
	[SerializeField]
	private UITexture teamLogo;
	
	/// <summary>
	/// Set in Layout from OnEnable; OnShow and OnHide need it assigned first.
	/// </summary>
	private TransitionTargets transition;
	
	[SerializeField]
	private CareerBar[] careerBars = new CareerBar[4];
	
	public void OnShow() {
		UpdateInfo();
		transition.TransitionToTarget("Show");
	}
	
	public void OnHide() {
		transition.TransitionToTarget("Hide");
	}
	
	public void UpdateInfo() {
		nameLabel.text = CYVERAGameState.Instance.HumanPlayer.Name;
		positionLabel.text = Constants.RoleToShortString(CYVERAGameState.Instance.HumanPlayer.Role);
		// Marks the cached OVR invalid before reading it, so the displayed rating is taken after
		// the flag is set.
		CYVERAGameState.Instance.HumanPlayer.InvalidCachedOVR = true;
		ovrValue.text = CYVERAGameState.Instance.HumanPlayer.GetSkill(SkillType.OVR).ToLevel().ToString();
		teamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
		
		UpdateCareerBars();
	}
	
	private void OnEnable() {
		Layout();
	}
	
	private void Layout() {
		transition = GetComponent<TransitionTargets>();
		transition.ForceToTarget("Hide");
		// Show sits one currency-bar height down, e.g. a 60-high bar puts it at y -60.
		transition.SetTarget("Show", new Vector3(0, -CurrencyBar.Height, 0));
	}
	
	/// <summary>
	/// careerBars must hold four bars, filled in order A_Advanced, AA, AAA, CYVERA.
	/// </summary>
	private void UpdateCareerBars() {
		DataManager data = FindObjectOfType(typeof(DataManager)) as DataManager;
		Tier currentTeamTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		Tier playersTier = data.Promoter.SelectTier(CYVERAGameState.Instance.HumanPlayer);
		
		// Each bar works out its own fill and highlight from the Promoter and the team tier.
		careerBars[0].UpdateInfo(Tier.A_Advanced);
		careerBars[1].UpdateInfo(Tier.AA);
		careerBars[2].UpdateInfo(Tier.AAA);
		careerBars[3].UpdateInfo(Tier.CYVERA);
	}
}
