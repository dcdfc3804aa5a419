/*
 * Fills one milestone row with a stat's icon and name, a progress bar and label toward the next
 * goal, and the reward for reaching it. SetInfo sums the human player's stat across four tiers,
 * using career or season values depending on scope. It then turns that total into progress within
 * the current goal band. Career rows step through an ascending list of goals, while recurring rows
 * repeat one fixed goal, and the fill fraction also sets the width of a gradient overlay.
 */
using UnityEngine;

public class MilestoneRow : MonoBehaviour
{
    [SerializeField]
    UISprite icon;

    [SerializeField]
    UILabel nameLabel;

    [SerializeField]
    UISlider progress;
    [SerializeField]
    UILabel progressLabel;

    [SerializeField]
    UILabel rewardLabel;

    [SerializeField]
    UIStretch gradientStretch;

    /// <summary>
    /// Color markup placed after the stat name in the row title.
    /// </summary>
    static readonly string TierColorTag = "[66A1E2]";
    /// <summary>
    /// A fill at or below FullGradientThreshold keeps the gradient at full width, and above
    /// LowestGradientThreshold it shrinks to LowestGradient. In between, the width is interpolated.
    /// </summary>
    static readonly float FullGradientThreshold = 0.2f;
    static readonly float FullGradient = 1.0f;
    static readonly float LowestGradientThreshold = 0.4f;
    static readonly float LowestGradient = 0.3f;

    public void SetInfo(ObjectPersistence.PlayerStatType stat, string iconName, ObjectPersistence.Tier tier, Milestones.Scope scope)
    {
        var milestoneStore = DataManager.Instance.MilestonesStore;
        ObjectPersistence.Cost reward = null;

        icon.spriteName = iconName;
        icon.MakePixelPerfect();

        if (scope == Milestones.Scope.Career)
            nameLabel.text = string.Format("CAREER {0} {2}",
                    Language.Get("Stat_" + stat.ToString()).ToUpper(),
                    Language.Get("Tier_" + tier.ToString()).ToUpper(),
                    TierColorTag
                );
        else
            nameLabel.text = string.Format("{0} {2}",
                    Language.Get("Stat_" + stat.ToString()).ToUpper(),
                    Language.Get("Tier_" + tier.ToString()).ToUpper(),
                    TierColorTag
                );

        var milestone = milestoneStore.GetMilestone(stat);
        // An unknown stat leaves the title with an error marker and skips the progress and reward.
        if (milestone == null)
        {
            nameLabel.text += " [ff9999]Error!";
            gameObject.SetActive(true);
            return;
        }

        var humanPlayer = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer;
        // Progress uses the stat summed over these four tiers: the career's, or for a recurring row the season's.
        System.Func<ObjectPersistence.PlayerStatType, ObjectPersistence.Tier, ObjectPersistence.IPlayerStat> statOf = scope == Milestones.Scope.Career ? humanPlayer.GetStat : humanPlayer.GetSeasonStat;
        int statValue = Mathf.FloorToInt(
                statOf(stat, ObjectPersistence.Tier.A_Advanced).Value +
                statOf(stat, ObjectPersistence.Tier.AA).Value +
                statOf(stat, ObjectPersistence.Tier.AAA).Value +
                statOf(stat, ObjectPersistence.Tier.CYVERA).Value
            );

        int mod_statValue = statValue;
        int max = 0, min = 0;

        if (scope == Milestones.Scope.Career)
        {
            int currentGoal = 0;
            // Finds the first goal above the stat. With goals 10, 50 and 100 and a stat of 30, it
            // stops at index 1, while a stat at or past every goal leaves the last index.
            for (int goalIndex = 0; goalIndex < milestone.careerGoals.Length; ++goalIndex)
            {
                currentGoal = goalIndex;
                if (statValue < milestone.careerGoals[goalIndex])
                    break;
            }
            
            int startingGoal = 0;
            if (currentGoal > 0)
                startingGoal = milestone.careerGoals[currentGoal - 1];

            max = milestone.careerGoals[currentGoal];
            // Continuing the example, the band starts at 10 and max is 50, so progress is 20 of a
            // band 40 wide. The slider reads 0.5 while the label shows 30/50.
            mod_statValue = statValue - startingGoal;

            min = max - startingGoal;

            reward = milestoneStore.CareerRewards[currentGoal].reward;
        }
        else
        {
            int recurringGoal = milestone.recurringGoal;

            // With a recurring goal of 25 and a stat of 60, currentRecurr is 3 and the band runs
            // from 50 to 75. Value and max are both shifted down, so the label shows 10/25 and the
            // slider reads 0.4.
            int currentRecurr = statValue / recurringGoal + 1;

            max = recurringGoal * currentRecurr;
            int startingGoal = (currentRecurr - 1) * recurringGoal;

            statValue -= startingGoal;
            max -= startingGoal;

            mod_statValue = statValue;
            min = max;

            reward = milestone.recurringReward[tier];
        }

		// Smaller point sizes for five- and six-digit goals keep the progress text inside the row.
		if(max >= 100000)
			progressLabel.pointSize = 3.1f;
		else if(max >= 10000)
			progressLabel.pointSize = 3.7f;
		else
			progressLabel.pointSize = 4.0f;
		
		progressLabel.MakePixelPerfect();

        progressLabel.text = string.Format("{0}/{1}", statValue, max);
        progress.sliderValue = (float)mod_statValue / (float)min;

        if (progress.sliderValue <= FullGradientThreshold)
        {
            gradientStretch.relativeSize = new Vector2(FullGradient, 1);
        }
        else if (progress.sliderValue <= LowestGradientThreshold)
        {
            // At a fill of 0.3 the lerp factor is 0.5, giving a gradient width of 0.65.
            gradientStretch.relativeSize = new Vector2(Mathf.Lerp(FullGradient, LowestGradient, (progress.sliderValue - FullGradientThreshold) / (LowestGradientThreshold - FullGradientThreshold)), 1);
        }
        else
        {
            gradientStretch.relativeSize = new Vector2(LowestGradient, 1);
        }

        rewardLabel.text = reward.ToString();
    }
}
