/*
 * Player statistic kinds for batting, fielding and pitching, numbered implicitly from GamesPlayed
 * at 0 to Shutouts at 38, so any insertion renumbers every later member.
 */
namespace ObjectPersistence
{
	public enum PlayerStatType
	{
		GamesPlayed,
		Wins,
		Losses,
		MVP,
		PlayerOfGame,
		AtBats,
		Average,
		Runs,
		Hits,
		Singles,
		Doubles,
		Triples,
		HomeRuns,
		RunsBattedIn,
		BasesOnBalls,
		/// <summary>
		/// Batter and pitcher strikeouts are separate members, and PitcherStrikeOuts sits in the
		/// pitching run further down.
		/// </summary>
		BatterStrikeOuts,
		StolenBases,
		FieldingAssists,
		DoublePlays,
		TriplePlays,
		FieldingChances,
		PlayersPutOut,
		InningsFielded,
		Errors,
		FieldingPercentage,
		RangeFactor,
		EarnedRunsAllowed,
		GamesAppeared,
		GamesStarted,
		GamesSaved,
		InningsPitched,
		HitsAllowed,
		RunsAllowed,
		EarnedRuns,
		Walks,
		PitcherStrikeOuts,
		HomeRunsAllowed,
		SuccessfulFieldingPlays,
		Shutouts
	}
}
