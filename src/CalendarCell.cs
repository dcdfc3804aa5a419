using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// One day of the monthly calendar: the day number (dimmed outside the shown month) and, on a day
/// the user's team plays, the opponent's logo and the result once the game is final. A tap sends
/// OnCellClicked with this cell to the target.
/// </summary>
public class CalendarCell : MonoBehaviour
{
	[SerializeField] private UILabel m_dayLabel;
	[SerializeField] private UITexture m_opponentLogo;
	[SerializeField] private UILabel m_resultLabel;
	[SerializeField] private GameObject m_selectedFrame;

	private GameObject m_target;
	private DateTime m_date;
	private List<IBallGame> m_games = new List<IBallGame>();

	public GameObject Target { set { m_target = value; } }
	public DateTime Date { get { return m_date; } }
	public List<IBallGame> Games { get { return m_games; } }

	public void SetInfo(List<IBallGame> games, DateTime cellDate, DateTime activeDate)
	{
		m_games = games;
		m_date = cellDate;

		m_dayLabel.text = cellDate.Day.ToString();
		m_dayLabel.alpha = (cellDate.Month == activeDate.Month) ? 1f : 0.4f;

		Deselect();
		UpdateCell();
	}

	/// <summary>
	/// Shows the user's game of the day, if any, with its score once it is finished.
	/// </summary>
	public void UpdateCell()
	{
		IBallGame userGame = m_games.Find(game => SimManager.IsUserGame(game));

		NGUITools.SetActive(m_opponentLogo.gameObject, userGame != null);
		m_resultLabel.text = string.Empty;
		if (userGame == null)
		{
			return;
		}

		bool userIsHome = userGame.HomeclubTeam.Id == CYVERAGameState.Instance.HumanPlayer.Team.Id;
		m_opponentLogo.mainTexture = UiAssetCache.LoadTeamLogo(userIsHome ? userGame.VisitorTeam : userGame.HomeclubTeam);

		if (userGame.Status == BallGameStatus.Finished)
		{
			int userScore = userIsHome ? userGame.HomeclubScore : userGame.AwayScore;
			int opponentScore = userIsHome ? userGame.AwayScore : userGame.HomeclubScore;
			m_resultLabel.text = string.Format("{0} {1}-{2}", userScore > opponentScore ? "W" : "L", userScore, opponentScore);
		}
	}

	public void Select()
	{
		NGUITools.SetActive(m_selectedFrame, true);
	}

	public void Deselect()
	{
		NGUITools.SetActive(m_selectedFrame, false);
	}

	private void OnClick()
	{
		m_target.SendMessage("OnCellClicked", this, SendMessageOptions.DontRequireReceiver);
	}
}
