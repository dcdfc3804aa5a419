using UnityEngine;using ObjectPersistence;using System.Collections.Generic;using System.Linq;
/// <summary>
/// Name/object handling player promotion, buffer, data strings, skill requirement, stat requirements, sub cyvera penalty
/// </summary>
public class Promoter : IPromoter{private readonly float PromotionBuffer = .1f;
    private StatRequirementStore requirementStore;
    private SkillRequirementStore skillrequirementStore;
    public static List<float> PromotionLeagueStatWeight = new List<float> {1, 2, 3, 3.5f};
    public static List<float> PromotionLeagueMinScore = new List<float> { 0, 1.8f, 8, 20, 38 }; // PROMOTION THRESHOLDS
    public float PromotionBonusMultiplier;
	public int[] TierLocks = new int[4];
	public int MinimumTier;
    private Promoter() { }
    public static Promoter Instance = null;
    public static Promoter GetInstance()
    {
        if (Instance == null)
        {
            Instance = new Promoter( );
        }

        return Instance;
    }

    /// <summary>
    /// Assigns skill and stat tables for referencing the tier requirements
    /// </summary>
    /// <param name="store">Stat Requirement store</param>
    /// <param name="skillReqStore">Skill Requirement Store</param>
    public void Initialize(StatRequirementStore store, SkillRequirementStore skillReqStore){
        requirementStore = store; 
        skillrequirementStore = skillReqStore;
    }


    /// <summary>
    /// Based on player role, finds what the value requirement is for a given skill
    /// </summary>
    public float GetSkillRequirementValue(IPlayer player, SkillType skill)
    {
        float[] skillValue = skillrequirementStore.Requirements
                            .Where(requirement => requirement.Role == player.Role
                                && requirement.Skill == skill
                                && (string.IsNullOrEmpty(requirement.League) || (requirement.League.ToUpper( ) == player.Team.TeamFranchise.League.ToUpper())))
                            .Select(requirement => requirement.RequiredValue).ToArray();

        // The first matching requirement wins, and -1 means none matched.
        if (skillValue.Length > 0) return skillValue[0];

        return -1;
    }

    // sums the skill requirement overall values
    public float GetSkillRequirementSum(IPlayer player){
        return skillrequirementStore.Requirements
            .Where(requirement => requirement.Role == player.Role && (string.IsNullOrEmpty(requirement.League) || (requirement.League.ToUpper( ) == player.Team.TeamFranchise.League.ToUpper())))
            .Select(requirement => requirement.RequiredValue).ToList().Sum();
    }
	
    public float GetSkillScoreAverage(IPlayer player)
    {
        float val = 0;
        float compressedVal = 0;
        float skillScore = 0;

        // List skillRequirements
        List<SkillRequirement> skillRequirements = skillrequirementStore.Requirements
            .Where(requirement => requirement.Role == player.Role
                && (string.IsNullOrEmpty(requirement.League) || requirement.League == player.Team.TeamFranchise.League)
            ).ToList();

        foreach (SkillRequirement requirement in skillRequirements)
        {
            val = player.GetSkill(requirement.Skill).ToLevelFloat( true) / requirement.RequiredValue;
            // sets an elasticity until the value hits the threshold
            compressedVal = CompressedValue(val, 1.5f, val);
            skillScore += compressedVal;
        }
        // With no matching requirements this is 0/0, which gives NaN.
        return skillScore / skillRequirements.Count( );
    }
	
    public float GetStatScoreAverage(IPlayer player)
    {
        float val;
        float compressedVal;
        float statScore = 0;

        // details stat requirements based on player role and league
        List<StatRequirement> statRequirements = requirementStore.Requirements
            .Where(requirement => requirement.Role == player.Role
                && (string.IsNullOrEmpty(requirement.League) || requirement.League == player.Team.TeamFranchise.League))
            .ToList();

        foreach (StatRequirement requirement in statRequirements)
        {
            float statValue = player.SmoothedRecord.GetStat(requirement.Type).Value;
            // Stats below LowValue score 0 and there is no cap above HighValue before compression.
            // For example, with low 0.2, high 0.3, a stat of 0.25 and weight 3.5, the value is 0.5
            // × 3.5 = 1.75, which compresses to about 1.64.
            val = (Mathf.Max(0, statValue - requirement.LowValue) / (requirement.HighValue - requirement.LowValue)) * getLeagueStatWeight(player.Team.TeamTier);
            compressedVal = CompressedValue(val, 1.5f, val);
            statScore += compressedVal;
        }
        return statScore / statRequirements.Count( );
    }
	
    public float GetVeteranMultiplier()
    {
        float veteranMonths = 0;
        // Sub-CYVERA months count half against CYVERA months, floored at zero. For example, 12 CYVERA and 4
        // sub months give 10, then 10 × 0.83 = 8.3, 8.3^1.2 ≈ 12.7, and /20 gives a multiplier of
        // about 1.63. With no months the multiplier is exactly 1.
        veteranMonths = Mathf.Max(CYVERAGameState.Instance.CYVERAMonthTally - (CYVERAGameState.Instance.SubCYVERAMonthTally * 0.5f), 0);
        return 1 + Mathf.Pow(veteranMonths * .83f, 1.2f) / 20f;
    }
	
    private static float getLeagueStatWeight(Tier teamTier)
    {
        return PromotionLeagueStatWeight[System.Convert.ToInt32(teamTier)];
    }

    // sets an approach to the ceiling threshold
    private float CompressedValue(float valueToCompress, float threshold, float ratio)
    {
        float compressedValue = valueToCompress;
        if (valueToCompress >= threshold)
        {
            // Callers pass the value itself as the ratio, so above 1.5 the result is 1.5 + (v −
            // 1.5)/v. That approaches 2.5 but never reaches it: v = 3 gives 2.0.
            compressedValue = threshold + ((valueToCompress - threshold)  / ratio);
        }
        return compressedValue;
    }

    public float GetPromotionScore(IPlayer player){
		float promotionScore = 0;
		if (DataManager.Instance.useForcedPromotionScore){
			promotionScore = DataManager.Instance.forcePromotionScore;
			// A forced score below the lowest bar is clamped, and the clamped value is written
			// back so it persists.
			if (promotionScore < PromotionLeagueMinScore[0]){
				promotionScore = PromotionLeagueMinScore[0];
				DataManager.Instance.forcePromotionScore = PromotionLeagueMinScore[0];
			}
		} else {
			promotionScore = CYVERAGameState.Instance.PromotionScore;
			}
	return promotionScore;
    }

    /// <summary>
    /// Tier selection chooses the player's tier based on the cumulative promotion score
    /// </summary>
    public Tier SelectTier(IPlayer player)
    {
        int index = 0;
        // Reversed to {38, 20, 8, 1.8, 0} so the loop tests the highest bar first. Starting at i =
        // 1 skips 38, which only caps the top band and is never a selectable tier.
        float[] prmLeagues = PromotionLeagueMinScore.ToArray().Reverse().ToArray();
        float promotionScore = GetPromotionScore(player);
        
		for (int i = 1; i < prmLeagues.Length; i++){
			float league = prmLeagues[i];
            // i == 1 is the 20 bar, the only threshold raised by veteran time. With a multiplier
            // of 1.5, the player needs more than 30.
            if (i == 1)
                league *= GetVeteranMultiplier();

            // The comparison is strict, so a score exactly on a bar falls to the tier below. A
            // score of 0 or less keeps index 0.
            if (promotionScore > league){
                index = PromotionLeagueMinScore.IndexOf(prmLeagues[i]);
                break;
            }
        }
        // Tier locks override the score, so a locked player can sit above the tier the score
        // earns.
        index = Mathf.Max((int)this.GetMinimumTier( ), index); // if index is < minimum set it to minimum 
        return (Tier)index; 
    }

    /// <summary>
    /// Returns a ratio on the player's progress toward the next tier
    /// </summary>
    public float GetSelectedTierPercentage(IPlayer player)
    {
        Tier tier = SelectTier(player);
        // When a lock holds the player above the earned tier, the score can be below minScore and
        // the ratio goes negative.
        float minScore = PromotionLeagueMinScore[(int)tier];
        float nextMinScore = 0;
        
        if (tier == Tier.CYVERA)
        {
            minScore *= GetVeteranMultiplier();
            nextMinScore = PromotionLeagueMinScore[(int)tier + 1] * GetVeteranMultiplier();
        }
        else if (tier == Tier.AAA)
        {
            // AAA runs from the unscaled 8 to the scaled CYVERA bar. For example, with m = 1.5 and a
            // score of 14, (14 − 8)/(30 − 8) ≈ 0.27.
            nextMinScore = PromotionLeagueMinScore[(int)tier + 1] * GetVeteranMultiplier();
        }
        else
        {
            nextMinScore = PromotionLeagueMinScore[(int)tier + 1];
        }

        float denominator = nextMinScore - minScore;
		
        return (GetPromotionScore(player) - minScore) / denominator;
    }

    /// <summary>
    /// Calculates the amount below the minimum promotion value the new tier will have
    /// because the promotion score is reduced when promoting.
    /// </summary>
    public float GetPromotionBuffer()
    {
        float minScore, maxScore;
        float bufferRange = GetBufferRange(out minScore, out maxScore);

        return minScore + bufferRange;
    }

    /// <summary>
    /// Calculates the amount above the maximum promotion value the new tier will have
    /// because the promotion score is reduced when promoting.
    /// </summary>
    public float GetDemotionBuffer()
    {
        float minScore, maxScore;
        float bufferRange = GetBufferRange(out minScore, out maxScore);

        return maxScore - bufferRange;
    }

    /// <summary>
    /// Calculates the range to offset the player's score 
    /// </summary>
    private float GetBufferRange(out float lowerBound, out float upperBound)
    {
        // This uses the human player's current tier, not the selected tier.
        Tier currentTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
        lowerBound = PromotionLeagueMinScore[(int)currentTier];
        upperBound = 0;


        if (currentTier == Tier.CYVERA)
        {
            lowerBound *= GetVeteranMultiplier();
            upperBound = PromotionLeagueMinScore[(int)currentTier + 1] * GetVeteranMultiplier();
        }
        else if (currentTier == Tier.AAA)
        {
            upperBound = PromotionLeagueMinScore[(int)currentTier + 1] * GetVeteranMultiplier();
        }
        else
        {
            upperBound = PromotionLeagueMinScore[(int)currentTier + 1];
        }

        float denominator = upperBound - lowerBound;

        // This is 10% of the current band. For the 1.8–8 band that is 0.62, giving a promotion
        // buffer of 2.42 and a demotion buffer of 7.38.
        return denominator * PromotionBuffer;
    }

    // based on the current tier lock, returns the minimum tier
    public Tier GetMinimumTier(){
        // The highest tier with a positive lock count wins.
        for (int iter = TierLocks.Length - 1; iter > -1; iter--){
            if (TierLocks[iter] > 0){
                return (Tier)iter;
            }
        }
        return Tier.A_Advanced;
    }

    public void ApplyTierLock(Tier tier){
        // Locks are counted, so every apply needs a matching remove. Applying a lock only ever
        // moves the player up.
        Instance.TierLocks[(int)tier]++;
        if ((int)CYVERAGameState.Instance.HumanPlayer.Team.TeamTier < (int)tier){
            CYVERAGameState.Instance.ChangeTier(tier);
        }
    }

    public void RemoveTierLock(Tier tier){
        Instance.TierLocks[(int)tier]--;
        // The tier is reselected only once the count is spent, and removing a lock only ever moves
        // the player down.
        if (Instance.TierLocks[(int)tier] <= 0){
            Tier newTier = SelectTier(CYVERAGameState.Instance.HumanPlayer);
            if ((int)newTier < (int)CYVERAGameState.Instance.HumanPlayer.Team.TeamTier){
                CYVERAGameState.Instance.ChangeTier(newTier);
            }
        }
    }

    /// <summary>
    /// Returns the direction the player will move in the next round.
    /// </summary>
    public int GetTransferDirection(IPlayer player, out Tier newTier)
    {
        Tier currentTier = player.Team.TeamTier;
        newTier = SelectTier(player);

        // The direction follows the enum order of the tiers.
        if(newTier > currentTier)
        {
            return 1;
        }
        else if(newTier < currentTier)
        {
            return -1;
        }

        return 0;
    }
}
