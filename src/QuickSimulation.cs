using UnityEngine;
using ObjectPersistence;
using System;

public class QuickSimulation
{
	private IBallGame _game;
	private ITeam winner;
	private ITeam loser;

	private int _margin = -1;
	private int _winnerScore = -1;
	private int _loserScore = -1;


	public QuickSimulation (IBallGame game)
	{
		_game = game;
	}

	/// <summary>
	/// Cumulative weights out of 10000: index k covers margin k+1, so a margin of 1 has 3002 of
	/// 10000 chance.
	/// </summary>
	private static int[] _marginWeights = {
		3002,
		4870,
		6359,
		7486,
		8299,
		8878,
		9284,
		9568,
		9751,
		9874,
		9952,
		10000
	};

	/// <summary>
	/// Cumulative weights out of 100 for a combined run total of index+1, e.g. a roll of 5..8 gives
	/// a total of 2.
	/// </summary>
	private static int[] _scoreWeights = {
		4,
		8,
		16,
		22,
		32,
		40,
		52,
		61,
		73,
		81,
		91,
		95,
		99,
		100
	};

	private static System.Random _random = new System.Random();

	public void Simulate()
	{
		// Order matters: the score needs the margin, and the margin must be chosen first.
		processOutcome ();
		_margin = getMargin ();
		processScore ();

		// one of these if statements should fire
		if (winner == _game.HomeclubTeam)
		{
			_game.HomeclubScore = _winnerScore;
			_game.AwayScore = _loserScore;
			_game.HomeclubTeam.IncrementStat (TeamStatType.Wins, 1);
			_game.VisitorTeam.IncrementStat (TeamStatType.Losses, 1);
		}
		else
		{
			_game.HomeclubScore = _loserScore;
			_game.AwayScore = _winnerScore;
			_game.HomeclubTeam.IncrementStat (TeamStatType.Losses, 1);
			_game.VisitorTeam.IncrementStat (TeamStatType.Wins, 1);
		}
	}


	/**
	 * Decide the winner based on team weights. Weighting is pretty complicated... tier/rarity are not necessarily directly merged in with win probability.
	 */
	private void processOutcome()
	{
		// Home wins with probability hfa/(hfa+visWeight); with weights 1 and 1 and an advantage of
		// 1.2, that is 1.2/2.2, about 55%.
		float hfa = _game.HomeclubTeam.TeamFranchise.Weight * Constants.HomeTeamAdvantage;
		float visWeight = _game.VisitorTeam.TeamFranchise.Weight;

		float chosenWeight = (float) _random.NextDouble () * (hfa + visWeight);

		if (chosenWeight < hfa)
		{
			winner = _game.HomeclubTeam;
			loser = _game.VisitorTeam;
		}
		else
		{
			loser = _game.HomeclubTeam;
			winner = _game.VisitorTeam;
		}

		// Swap the result so the user's team wins when wins are forced
		if (SimManager.Instance.m_forceWinUserQuickSims && loser == CYVERAGameState.Instance.HumanPlayer.Team) {
			var victor = winner;
			winner = loser; 
			loser = victor;
		}
		
		_game.Status = BallGameStatus.Finished;
	}

	private void processScore()
	{
		// Roll is 1..100 inclusive, so it always hits a bucket before the array ends.
		int chosenWeight = _random.Next (0, _scoreWeights [_scoreWeights.Length - 1]) + 1;

		int sum = 1;
		int weightPos = 0;
		bool finished = false;

		while (!finished) {
			if (chosenWeight <= _scoreWeights[weightPos])
			{
				finished = true;
				sum = (weightPos + 1);
			}
			weightPos++;
		}

		// value of their smaller score
		int bottomScore = sum / 2;

		// In bucket-weighting case, these correspond to one number
		// In genuine random case, distribute oddly
		int topScore = sum - bottomScore;

		// Example: total 7, margin 4 gives bottom 3, top 4, shift 2, so loser 1 and winner 6.
		int shift = _margin / 2;
		_loserScore = bottomScore - shift;

		// Input into final output. This is the weird part.
		
		_loserScore = _loserScore > 0 ? _loserScore : 0;
		_winnerScore = topScore + shift;
		
		// Final scoreboard output
		_loserScore = _loserScore + 1 >= _winnerScore ? _winnerScore - 1 : _loserScore;
	}

	/**
	 * Returns a value between 1 and 12, inclusive
	 */
	private int getMargin()
	{
		// Roll is 1..10000, so the loop always stops by the last bucket and the result is 1..12.
		int chosenWeight = _random.Next (0, _marginWeights [_marginWeights.Length - 1]) + 1;

		int sum = 0;
		int weightPos = 0;
		bool finished = false;

		while (!finished) {
			if (chosenWeight <= _marginWeights[weightPos])
			{
				finished = true;
				sum = (weightPos + 1);
			}
			weightPos++;
		}

		return sum;
	}

}
