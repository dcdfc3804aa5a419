/*
 * Shows the human player's name, position, team logo and in-game stats during a match, and keeps
 * those stats current. MatchStart subscribes to the player's stat updates and MatchComplete
 * unsubscribes, so each call to one needs a matching call to the other. Which stats appear depends
 * on the player's role. The energy/form sprites share one alpha value that can be set at once or
 * tweened.
 */
using UnityEngine;
using System.Collections.Generic;
using ObjectPersistence;

public class PlayerInformation : MonoBehaviour {

    [SerializeField] MatchStatsDataItem[] m_stats;    
    [SerializeField] UITexture m_teamLogo;
    
    [SerializeField] UILabel m_playerName;
    [SerializeField] UILabel m_playerPos;
	
	[SerializeField] GameObject m_benchedContainer;

    [SerializeField] UISprite[] m_energyFormSpritesToAlpha;

    public void MatchStart(bool userBenched)
    {
        CYVERAGameState.Instance.HumanPlayer.StatUpdated += PlayerStatUpdated;
        SetupPlayerStatsByPosition(CYVERAGameState.Instance.HumanPlayer);
        m_playerName.text = CYVERAGameState.Instance.HumanPlayer.Name.ToUpper();
        m_playerPos.text = Constants.RoleToShortString(CYVERAGameState.Instance.HumanPlayer.Role);
        // The energy/form sprites start fully opaque.
        SetValue(1);
        m_teamLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
        
        m_benchedContainer.SetActive(userBenched);
    }
    
    public void MatchComplete()
    {
        CYVERAGameState.Instance.HumanPlayer.StatUpdated -= PlayerStatUpdated;
    }

	private void SetupPlayerStatsByPosition(IPlayer player)
	{
		// Each list holds six stats and is indexed by position in m_stats, so m_stats may hold at
		// most six items.
		PlayerStatType[] stats;
		if (player.Role == PlayerRole.Pitcher)
		{
            if (player.Team.TeamFranchise.League == "AMERICAN")
            {
				stats = new PlayerStatType[] { PlayerStatType.InningsPitched, 
											   PlayerStatType.EarnedRuns, 
											   PlayerStatType.HitsAllowed, 
											   PlayerStatType.HomeRunsAllowed, 
											   PlayerStatType.Walks, 
											   PlayerStatType.PitcherStrikeOuts 
											};
            }
            else
            {
                stats = new PlayerStatType[] { PlayerStatType.InningsPitched, 
											   PlayerStatType.EarnedRuns,
											   PlayerStatType.HitsAllowed, 
											   PlayerStatType.HomeRunsAllowed, 
											   PlayerStatType.Walks,
                                               PlayerStatType.PitcherStrikeOuts
											};
            }
		}
        else if (player.Role == PlayerRole.DesignatedHitter)
        {
			stats = new PlayerStatType[] { PlayerStatType.AtBats,
										   PlayerStatType.Hits,
										   PlayerStatType.Doubles,
										   PlayerStatType.HomeRuns,
										   PlayerStatType.RunsBattedIn,
										   PlayerStatType.StolenBases };
        }
		else
		{
			stats = new PlayerStatType[] { PlayerStatType.AtBats,
										   PlayerStatType.Hits,
										   PlayerStatType.Runs,
										   PlayerStatType.HomeRuns,
										   PlayerStatType.RunsBattedIn,
										   PlayerStatType.StolenBases };
		}

        for (int i = 0; i < m_stats.Length; i++)
        {
            m_stats[i].Set(stats[i], PlayerStat.GetShortName(stats[i]), CYVERAGameState.Instance.HumanPlayer);
        }
    }

    void PlayerStatUpdated(PlayerStatType statType, float newSeasonValue, float newCareerValue, float amount)
    {
        foreach(MatchStatsDataItem stat in m_stats)
        {
            // A calculated stat refreshes when any stat it is derived from changes, while a plain
            // stat refreshes only when its own type changes.
            if (PlayerStat.IsCalculatedStat(stat.Type))
            {
                List<PlayerStatType> list = PlayerStat.CalculatedStatFromTypes(stat.Type);
                if (list.Contains(statType))
                {
                    stat.UpdateStat();
                }
            }
            else if (stat.Type == statType)
            {
                stat.UpdateStat();
            }
        }
    }
    
    public void TweenToValue(float alpha, float time)
    {
        // Stopping the named tween first keeps two fades from fighting. The new fade starts from
        // the first sprite's current alpha and calls SetValue on each update.
        iTween.StopByName(gameObject, "FormEnergyAlpha");
        iTween.ValueTo(gameObject, iTween.Hash("name", "FormEnergyAlpha", "from", m_energyFormSpritesToAlpha[0].alpha, "to", alpha, "time", time, "onupdate", "SetValue", "onupdatetarget", gameObject));
    }

    public void SetValue(float alpha)
    {
        foreach (UISprite sprite in m_energyFormSpritesToAlpha)
        {
            sprite.alpha = alpha;
        }
    }
}
