/*
 * One line of play-by-play commentary that is given text, team colors by side and optional user
 * styling, then slides horizontally into its laid-out position. The side recorded by
 * SetColorByTeam decides which direction BeginTransitionIn slides from, so SetColorByTeam must be
 * called first.
 */
using UnityEngine;
using ObjectPersistence;

public class PlayByPlayItem : MonoBehaviour
{
	[SerializeField] private UILabel m_label;
	[SerializeField] private UISlicedSprite m_colorBackground;
	[SerializeField] private UISprite m_colorChip;
	[SerializeField] private UIFont m_userFont;
	[SerializeField] private GameObject m_starIndicators;
	[SerializeField] private BoxCollider collider; 

	private MoveToTween m_moveTween = new MoveToTween();
	private Vector3	m_destPos;
	private float m_tweenTimeDefault = 0.5f;
	private float m_simSpeedMultiplier = 0.35f;
	private TeamSide m_side;

	public void SetText(string text)
	{
		m_label.text = text;
	}

	public void SetColorByTeam(TeamSide side, ITeam team, MatchScreen matchScreen)
	{
		m_side = side;

		// Any side other than Home takes the away team color.
		if (side == TeamSide.Home)
		{
			m_colorBackground.color = matchScreen.HomeTeamMainColor;
			m_colorChip.color = matchScreen.HomeTeamMainColor;
		}
		else
		{
			m_colorBackground.color = matchScreen.AwayTeamMainColor;
			m_colorChip.color = matchScreen.AwayTeamMainColor;
		}

		m_label.color = TeamUI.GetColorForTeam(TeamUI.ColorLookup.CommentaryText, team);
	}

	/// <summary>
	/// User lines switch to the user font and the general commentary color, overriding the team
	/// text color from SetColorByTeam. They also show the star indicators.
	/// </summary>
	public void IsUser(bool isUser)
	{
		if(isUser)
		{
			m_label.font = m_userFont;
			m_label.color = TeamUI.GetColor(TeamUI.ColorLookup.CommentaryText);
			
			m_label.MakePixelPerfect();
			m_starIndicators.SetActive(true);
		}
		else
		{
			m_starIndicators.SetActive(false);
		}
	}

	public void SetColor(Color color)
	{
		m_colorBackground.color = color;
		m_colorChip.color = color;
	}

    public float GetHeight()
    {
        return m_colorChip.transform.localScale.y;
    }

	public void BeginTransitionIn()
	{
		// The collider is sized to the background width and the chip height before anything moves.
		Vector3 tempVect = collider.size;
		tempVect.x = m_colorBackground.transform.localScale.x;
		tempVect.y = m_colorChip.transform.localScale.y; 
		collider.size = tempVect;

		// The laid-out position is saved as the destination, which is also the tween target set
		// below. Only then is the item moved to its start position.
		m_destPos = gameObject.transform.localPosition;

		Vector3 startPos = gameObject.transform.localPosition;

		if (m_side == TeamSide.Home)
		{
			startPos.x += m_colorBackground.gameObject.transform.localScale.x + 10;
		}
		else
		{
			startPos.x -= m_colorBackground.gameObject.transform.localScale.x - 10;
		}

		// Duration scales with the sim delay, so a delay of 2 gives 0.5 × 2 × 0.35 = 0.35 seconds.
		m_moveTween.Time = m_tweenTimeDefault * SimManager.Instance.UserSimDelay * m_simSpeedMultiplier;
		m_moveTween.Position = gameObject.transform.localPosition;
		m_moveTween.EaseType = iTween.EaseType.linear;
		gameObject.transform.localPosition = startPos;
		NGUITools.SetActive(gameObject, true);
		m_moveTween.Run(gameObject);
	}

	/// <summary>
	/// Stops the slide and snaps the item to its saved destination.
	/// </summary>
	public void FinishTween()
	{
		m_moveTween.Stop(gameObject);
		gameObject.transform.localPosition = m_destPos;
	}
}
