/*
 * Draws one career tier as a progress bar with labels. UpdateInfo gets the human player's tier and
 * fill percentage from the DataManager's Promoter and fills the bar fully for lower tiers, partly
 * for the player's own tier and not at all for higher ones. It then sets the tier text, the
 * next-tier hint, the highlight label and the panel opacity. With AutoUpdate on, Update repeats
 * this every frame for the player's own tier.
 */
using UnityEngine;
using ObjectPersistence;

public class CareerBar : MonoBehaviour {
	
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UILabel highlightLabel;
	[SerializeField]
	private UISlider bar;
	[SerializeField]
	private UILabel labelNext;
	
	[SerializeField]
	private UISprite cyveraLogo;
	
	private Tier tier;
	
	[SerializeField]
	private bool autoUpdate = false;
	
	public Tier Tier {
		get {
			return tier;
		}
	}
	
	public float Value {
		get {
			return bar.sliderValue;
		}
		set {
			bar.sliderValue = value;
		}
	}
	
	public bool AutoUpdate {
		get {
			return autoUpdate;
		}
		set {
			autoUpdate = value;
		}
	}
	
	/// <summary>
	/// forceOpaque shows the highlight label at full alpha even when tier is not the team's current
	/// tier.
	/// </summary>
	public void UpdateInfo(Tier tier, bool forceOpaque = false) {
		// Finds the DataManager by searching the scene on every call, while Update reaches it
		// through DataManager.Instance.
		DataManager data = FindObjectOfType(typeof(DataManager)) as DataManager;
		Tier currentTeamTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		
		Tier playersTier = data.Promoter.SelectTier(CYVERAGameState.Instance.HumanPlayer);
		this.tier = tier;
		
		// Enum order drives the fill. For example, if the player is in AA, then A_Advanced (lower)
		// reads 1.0, AA reads the promoter's percentage and AAA reads 0.
		if (tier < playersTier) {
			bar.sliderValue = 1.0f;
		}
		else if (tier == playersTier) {
			bar.sliderValue = data.Promoter.GetSelectedTierPercentage(CYVERAGameState.Instance.HumanPlayer);
		}
		else {
			bar.sliderValue = 0f;
		}
		
		// The A_Advanced tier is labelled "A".
		if (tier == Tier.A_Advanced) {
			label.text = "A";
			highlightLabel.text = "A";
		}
		else {
			label.text = tier.ToString();
			highlightLabel.text = tier.ToString();
		}
		
		if (labelNext != null && cyveraLogo != null) {
			// CYVERA has no next tier. For AAA the next step is shown by the logo. Other tiers
			// show the next enum name, which needs consecutive enum values.
			if (tier == Tier.CYVERA) {
				labelNext.gameObject.SetActive(false);
				cyveraLogo.gameObject.SetActive(false);
			}
			else if (tier == Tier.AAA) {
				labelNext.gameObject.SetActive(false);
				cyveraLogo.gameObject.SetActive(true);
			}
			else {
				labelNext.text = ((Tier)((int)(tier) + 1)).ToString();
				labelNext.gameObject.SetActive(true);
				cyveraLogo.gameObject.SetActive(false);
			}
				
		}
		
		// Highlighting follows the team's tier, not the player's promotion tier used for the fill
		// above. If this object has a UIPanel, tiers other than the team's are dimmed to 0.4
		// alpha.
		if (tier == currentTeamTier || forceOpaque) {
			label.gameObject.SetActive(false);
			highlightLabel.gameObject.SetActive(true);
			if (gameObject.GetComponent<UIPanel>() != null) {
				gameObject.GetComponent<UIPanel>().alpha = 1.0f;
			}
        }
		else {
			label.gameObject.SetActive(true);
			highlightLabel.gameObject.SetActive(false);
			if (gameObject.GetComponent<UIPanel>() != null) {
				gameObject.GetComponent<UIPanel>().alpha = 0.4f;
			}
        }
	}
	
	private void Update() {
		if (!autoUpdate) {
			return;
		}
		
		// The fill, labels and highlight are recomputed every frame while autoUpdate is set.
		UpdateInfo(DataManager.Instance.Promoter.SelectTier(CYVERAGameState.Instance.HumanPlayer));
	}
}
