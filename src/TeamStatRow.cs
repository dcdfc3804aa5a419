/*
 * One team's row in a standings table. Layout sizes the backings to a share of screen width, puts
 * the logo at the header's name X and the stats at the header's stat X, and places city and name
 * just right of the logo. Populate fills in the record, win percentage and games behind the
 * leader, and highlights the human player's team.
 */
using System;
using UnityEngine;
using ObjectPersistence;
    
public class TeamStatRow : MonoBehaviour {
    [SerializeField]
    private UITexture m_teamLogo;
    [SerializeField]
    private UILabel m_teamCity;
    [SerializeField]
    private UILabel m_teamName;
    [SerializeField]
    private UILabel m_wins;
    [SerializeField]
    private UILabel m_losses;
    [SerializeField]
    private UILabel m_winPercent;
    [SerializeField]
    private UILabel m_gamesBehind;
    [SerializeField]
    private UISprite m_backing;
    [SerializeField]
    private UISprite m_backing2;
    [SerializeField]
    private float m_backingPercentOfScreen;
    [SerializeField]
    private GameObject m_container;
    [SerializeField]
    private GameObject m_statsContainer;
    [SerializeField]
    private float m_teamNameBuffer = 10;


	/// <summary>
	/// Set only when Populate meets the human player's team.
	/// </summary>
	private bool m_isUserTeam;
	public bool IsUserTeam
	{
		get { return m_isUserTeam; }
	}

    public void Layout( float headerNameX, float headerStatX )
    {
        this.gameObject.transform.localPosition = Vector3.zero;
        Vector3 scale = this.m_backing.transform.localScale;
        scale.x = ScreenManager.ScreenDipWidth * m_backingPercentOfScreen;
        this.m_backing.transform.localScale = scale;

		scale = this.m_backing2.transform.localScale;
		scale.x = ScreenManager.ScreenDipWidth * m_backingPercentOfScreen;
		this.m_backing2.transform.localScale = scale;

		Vector3 pos = this.m_teamLogo.gameObject.transform.localPosition;
		pos.x = headerNameX;
		this.m_teamLogo.gameObject.transform.localPosition = pos;

        Vector3 cityPos = this.m_teamCity.gameObject.transform.localPosition;
        // City and name share one X: the logo X plus the logo's width (its localScale.x) plus the
        // buffer, e.g. −160 + 32 + 10 = −118.
        cityPos.x = pos.x + this.m_teamLogo.gameObject.transform.localScale.x + this.m_teamNameBuffer;
        this.m_teamCity.gameObject.transform.localPosition = cityPos;
        this.m_teamCity.MakePixelPerfect();

        Vector3 namePos = this.m_teamName.gameObject.transform.localPosition;
        namePos.x = pos.x + this.m_teamLogo.gameObject.transform.localScale.x + this.m_teamNameBuffer;
        this.m_teamName.gameObject.transform.localPosition = namePos;
        this.m_teamName.MakePixelPerfect();

		Vector3 statsPos = this.m_statsContainer.transform.localPosition;
		statsPos.x = headerStatX;
        this.m_statsContainer.transform.localPosition = statsPos;


    }
    public void Populate(ITeam team, ITeam leadingTeam)
    {
        float wins = team.GetStat(TeamStatType.Wins).Value;
        float losses = team.GetStat(TeamStatType.Losses).Value;

		// UiAssetCache.LoadTeamLogo supplies the logo texture for this team.
		m_teamLogo.mainTexture = UiAssetCache.LoadTeamLogo(team);
        m_teamCity.text = team.Location.ToUpper();
        m_teamName.text = team.Name.ToUpper();
		m_wins.text = wins.ToString();
		m_losses.text = losses.ToString();
		// Three decimals with no leading zero: 0.625 gives ".625" and 1 gives "1.000".
		m_winPercent.text = String.Format("{0:.000}", team.GetStat(TeamStatType.WinPercentage).Value);
        
        // ITeam is an interface, so == compares references; the leader is matched only if it is
        // the same object.
        if(team == leadingTeam)
        {
            m_gamesBehind.text = "-";
        }
        else
        {
            float leaderWins = leadingTeam.GetStat(TeamStatType.Wins).Value;
            float leaderLosses = leadingTeam.GetStat(TeamStatType.Losses).Value;
        
            // Games behind is half the win gap plus half the loss gap. A leader at 50–30 and a
            // team at 45–33 give (5 + 3) / 2 = 4, shown as "4.0".
            float gamesBack = ((leaderWins - wins) + (losses - leaderLosses)) / 2f;
            // A tie or better record shows "-" instead of zero or a negative number.
            if(gamesBack > 0)
            {
                m_gamesBehind.text = gamesBack.ToString("F1");
            }
            else
            {
                m_gamesBehind.text = "-";
            }
        }

        // The human player's team gets the highlight backing and white stat labels at point size
        // 7. MakePixelPerfect resizes each label to its new size.
        if(team == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team)
        {
            m_isUserTeam = true;
            m_backing.spriteName = "HintBacking1";
            m_wins.color = Color.white;
            m_wins.pointSize = 7;
            m_wins.MakePixelPerfect();

            m_losses.color = Color.white;
            m_losses.pointSize = 7;
            m_losses.MakePixelPerfect();

            m_winPercent.color = Color.white;
            m_winPercent.pointSize = 7;
            m_winPercent.MakePixelPerfect();

            m_gamesBehind.color = Color.white;
            m_gamesBehind.pointSize = 7;
            m_gamesBehind.MakePixelPerfect();
        }
    }
}
