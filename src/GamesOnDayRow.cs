/*
 * Shows one game in a list of a day's games. Init first colours the row: the user's own game gets
 * a highlight backing and the user label colour, even-indexed rows get a tinted box, and odd rows
 * hide the backing. It then fills both team names and, for finished games, the score and a trophy
 * beside the winner. Layout sizes the backing to a fraction of screen width and places the away
 * team on the left, the home team on the right and the trophies just outside each edge.
 */
using System;
using UnityEngine;

public class GamesOnDayRow : MonoBehaviour
{
	// Fields
	[SerializeField] UILabel m_homeTeam;
	[SerializeField] UILabel m_awayTeam;
	[SerializeField] UILabel m_vsLabel;
	[SerializeField] UISprite m_backing;
	[SerializeField] UnityEngine.GameObject[] m_trophyIcon;
	[SerializeField] Color highlightColor;
	[SerializeField] Color NonUserTeamLabelColor;
	[SerializeField] Color UserTeamLabelColor;


	// Functions
	public void Init(ObjectPersistence.IBallGame ballGame, int index)
	{
		// All labels start in the non-user colour; only the user's game overrides it below.
		m_awayTeam.color = NonUserTeamLabelColor;
		m_homeTeam.color = NonUserTeamLabelColor;
		m_vsLabel.color = NonUserTeamLabelColor;

		if (ballGame.HomeclubTeam == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team ||
		    ballGame.VisitorTeam == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team)
		{
			m_backing.spriteName = "HintBacking1";
			m_backing.color = Color.white;
			m_backing.alpha = 1.0f;
			m_awayTeam.color = UserTeamLabelColor;
			m_homeTeam.color = UserTeamLabelColor;
			m_vsLabel.color = UserTeamLabelColor;
		} 
		else if (index % 2 == 0)
		{
			m_backing.spriteName = "WhiteBox";
			m_backing.color = highlightColor;
		}
		else
		{
			m_backing.gameObject.SetActive(false);
		}
		
		m_homeTeam.text = string.Format("{0} {1}", ballGame.HomeclubTeam.Location.ToUpper(), ballGame.HomeclubTeam.Name.ToUpper());
		m_awayTeam.text = string.Format("{0} {1}", ballGame.VisitorTeam.Location.ToUpper(), ballGame.VisitorTeam.Name.ToUpper());
		
		// Trophy 0 belongs to the home side and trophy 1 to the away side; a tie shows neither.
		m_trophyIcon[0].SetActive(false);
		m_trophyIcon[1].SetActive(false);

		if (ballGame.Status == ObjectPersistence.BallGameStatus.Finished)
		{
			if (ballGame.HomeclubScore > ballGame.AwayScore)
			{
				m_trophyIcon[0].SetActive(true);
			}
			else if (ballGame.AwayScore > ballGame.HomeclubScore)
			{
				m_trophyIcon[1].SetActive(true);
			}
			// Away score first, matching the away label on the left and the home label on the
			// right.
			m_vsLabel.text = string.Format("{0} - {1}", ballGame.AwayScore.ToString(), ballGame.HomeclubScore.ToString());			
		}
	}


	public void Layout(float percentOfScreen)
	{
		var scale = m_backing.gameObject.transform.localScale;
		// With 0.9 of a 480-wide screen, the backing becomes 432 wide.
		scale.x = percentOfScreen * ScreenManager.ScreenDipWidth;
		m_backing.gameObject.transform.localScale = scale;
		m_backing.MakePixelPerfect();

		// Read back from the transform after MakePixelPerfect; for 432 this gives a half width of
		// 216 and a quarter width of 108, so the labels sit at ±108 and wrap at 176.
		var halfWidth = m_backing.gameObject.transform.localScale.x / 2f;
		var quarterWidth = halfWidth / 2f;

		var pos = m_homeTeam.gameObject.transform.localPosition;
		pos.x = quarterWidth;
		m_homeTeam.gameObject.transform.localPosition = pos;
		m_homeTeam.MakePixelPerfect();
		m_homeTeam.lineWidth = (int)halfWidth - 40;

		pos = m_awayTeam.gameObject.transform.localPosition;
		pos.x = -quarterWidth;
		m_awayTeam.gameObject.transform.localPosition = pos;
		m_awayTeam.MakePixelPerfect();
		m_awayTeam.lineWidth = (int)halfWidth - 40;

		pos = m_trophyIcon[0].transform.localPosition;
		// Rounded up to the next even whole number; with half 216 and a 30-wide trophy, 216 + 15 −
		// 24 = 207, which becomes 208.
		pos.x = halfWidth + m_trophyIcon[0].transform.localScale.x / 2f - 24;
		pos.x = Mathf.Ceil(pos.x);
		if (pos.x % 2 != 0)
		{
			pos.x += 1;
		}
		m_trophyIcon[0].transform.localPosition = pos;
		
		pos = m_trophyIcon[1].transform.localPosition;
		// Also uses trophy 0's width; with the same numbers, −216 − 15 + 16 = −215, and −215 % 2
		// is −1, so it becomes −214.
		pos.x = -halfWidth - m_trophyIcon[0].transform.localScale.x / 2f + 16;
		pos.x = Mathf.Ceil(pos.x);
		if (pos.x % 2 != 0)
		{
			pos.x += 1;
		}
		m_trophyIcon[1].transform.localPosition = pos;
	}
	
}
