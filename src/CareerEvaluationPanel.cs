/*
 * Shows the human player's team tier with the tiers below and above it, plus three sliders for
 * progress toward the tier the Promoter selects. Tier values are compared and shifted as integers,
 * with A_Advanced treated as the lowest tier and CYVERA as the highest. dataManager is found in
 * Start, so UpdateInfo needs Start to have run first.
 */
using UnityEngine;
using ObjectPersistence;
using MoreLinq;

public class CareerEvaluationPanel : MonoBehaviour
{
	
	[SerializeField]
	private UILabel demotionLeagueLabel;
	
	[SerializeField]
	private UILabel currentLeagueLabel;
	
	[SerializeField]
	private UILabel promotionLeagueLabel;
	
	[SerializeField]
	private UISlider demotionLeagueSlider;
	
	[SerializeField]
	private UISlider currentLeagueSlider;
	
	[SerializeField]
	private UISlider promotionLeagueSlider;

	private DataManager dataManager;

	
	void Start()
	{
		dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
	}
	
	public void UpdateInfo()
	{
		Tier currentLeague = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		if(currentLeague == Tier.A_Advanced)
		{
			demotionLeagueLabel.text = "---";
		}else{
			// Shows the enum name of the value one below the current tier.
			demotionLeagueLabel.text = (Tier)(currentLeague - 1) + "";
		}
		
		currentLeagueLabel.text = currentLeague + "";
		
		if(currentLeague == Tier.CYVERA)
		{
			promotionLeagueLabel.text = "---";
		}else{
			promotionLeagueLabel.text = (Tier)(currentLeague + 1) + "";
		}
		
		// The branches below cover every ordering of desiredTier against currentLeague, so each
		// call sets all three sliders.
		var desiredTier = dataManager.Promoter.SelectTier(CYVERAGameState.Instance.HumanPlayer);
		// Checked before the general comparisons, so an CYVERA player whose selected tier is A_Advanced
		// shows full lower bars.
		if(currentLeague == Tier.CYVERA && desiredTier == Tier.A_Advanced)
		{
			demotionLeagueSlider.sliderValue = 1;
			currentLeagueSlider.sliderValue = 1;
			promotionLeagueSlider.sliderValue = 0;
		}
		else if(desiredTier == currentLeague)
		{
			demotionLeagueSlider.sliderValue = 1;
			// Example: when the desired tier equals the current one and the percentage is 0.4,
			// demotion is full, current shows 0.4 and promotion is empty.
			currentLeagueSlider.sliderValue = dataManager.Promoter.GetSelectedTierPercentage(CYVERAGameState.Instance.HumanPlayer);
			promotionLeagueSlider.sliderValue = 0;
		}
		else if(desiredTier == (currentLeague - 1))
		{
			demotionLeagueSlider.sliderValue = dataManager.Promoter.GetSelectedTierPercentage(CYVERAGameState.Instance.HumanPlayer);
			currentLeagueSlider.sliderValue = 0;	
			promotionLeagueSlider.sliderValue = 0;
		}
		else if(desiredTier < (currentLeague - 1))
		{
			// A desired tier two or more below the current one empties all three bars.
			demotionLeagueSlider.sliderValue = 0;
			currentLeagueSlider.sliderValue = 0;	
			promotionLeagueSlider.sliderValue = 0;
		}
		else if(desiredTier == (currentLeague + 1))
		{
			demotionLeagueSlider.sliderValue = 1;
			currentLeagueSlider.sliderValue = 1;
			promotionLeagueSlider.sliderValue = dataManager.Promoter.GetSelectedTierPercentage(CYVERAGameState.Instance.HumanPlayer);
			
		}
		else if(desiredTier > (currentLeague + 1))
		{
			demotionLeagueSlider.sliderValue = 1;
			currentLeagueSlider.sliderValue = 1;
			promotionLeagueSlider.sliderValue = 1;
		}
		
		
	}
}
