/*
 * Fills the final-score banner with win/loss letters, scores, team backing colors and logos for
 * both sides.
 */
using UnityEngine;
using ObjectPersistence;

public class PostMatchResults : MonoBehaviour
{
    [SerializeField]
    UILabel awayResultLabel;
    [SerializeField]
    UILabel awayScoreLabel;
	[SerializeField]
	UISprite awayBacking;
    [SerializeField]
    UITexture awayLogo;

    [SerializeField]
    UILabel homeResultLabel;
    [SerializeField]
    UILabel homeScoreLabel;
	[SerializeField]
	UISprite homeBacking;
    [SerializeField]
    UITexture homeLogo;

    public void ShowInfo(ITeam away, int awayScore, ITeam home, int homeScore)
    {
        // A tie falls to the else branch, marking away as L and home as W.
        if (awayScore > homeScore)
        {
            awayResultLabel.text = "W";
            homeResultLabel.text = "L";
        }
        else
        {
            awayResultLabel.text = "L";
            homeResultLabel.text = "W";
        }

        awayScoreLabel.text = awayScore.ToString();
        homeScoreLabel.text = homeScore.ToString();
		
		awayBacking.color = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamPrimary, away);
		homeBacking.color = TeamUI.GetColorForTeam(TeamUI.ColorLookup.TeamPrimary, home);

        // The human team's logo comes from the cached player logo. If the away side is not the
        // human team, the home side is treated as the human team.
        if (away == CYVERAGameState.Instance.HumanPlayer.Team)
        {
            awayLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
            homeLogo.mainTexture = UiAssetCache.LoadTeamLogo(home);
        }
        else
        {
            awayLogo.mainTexture = UiAssetCache.LoadTeamLogo(away);
            homeLogo.mainTexture = UiAssetCache.PlayerTeamLogo;
        }
    }
}
