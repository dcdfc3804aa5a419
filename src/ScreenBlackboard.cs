/*
 * Holds static values that screens read and write to share game state: the two scores and team
 * names, the current micro game, a tutorial flag and a cached PlayStats record for the current
 * play.
 */
using UnityEngine;
using ObjectPersistence;

public static class ScreenBlackboard
{
    /// <summary>
    /// Per-play summary of the error and fielder's choice flags and the out count, stored in
    /// PlayStatsCache.
    /// </summary>
    public class PlayStats
    {
        public bool ErrorOnPlay;
        public bool FieldersChoice;
        public int OutCount;

        public PlayStats()
        {
        }

        /// <summary>
        /// Returns the fields to the values of a new instance, so the cached object can be reused
        /// between plays without reallocating.
        /// </summary>
        public void Reset()
        {
            this.ErrorOnPlay = false;
            this.FieldersChoice = false;
            this.OutCount = 0;
        }
    }

	private static int m_homeScore = 0;
	private static int m_awayScore = 0;

    private static string m_homeTeamName = string.Empty;
    private static string m_awayTeamName = string.Empty;

	public static int HomeScore
	{
		get { return m_homeScore; }
        set { m_homeScore = value; }
	}
	public static int AwayScore
	{
		get { return m_awayScore; }
        set { m_awayScore = value; }
	}
    public static string HomeTeamName
    {
        get { return m_homeTeamName; }
        set { m_homeTeamName = value; }
    }
    public static string AwayTeamName
    {
        get { return m_awayTeamName; }
        set { m_awayTeamName = value; }
    }

    private static MicroGameType m_currentMicroGame;
    public static MicroGameType CurrentMicroGame
    {
        get { return m_currentMicroGame; }
        set { m_currentMicroGame = value; }
    }

    private static bool m_bMicroGameTutorial = false;
    public static bool MicroGameTutorial
    {
        get { return m_bMicroGameTutorial; }
        set { m_bMicroGameTutorial = value; }
    }

    /// <summary>
    /// Created when the class loads, so readers get an object rather than null unless a caller
    /// assigns null through the setter.
    /// </summary>
    private static PlayStats m_playStatsCache = new PlayStats();
    public static PlayStats PlayStatsCache
    {
        get { return m_playStatsCache; }
        set { m_playStatsCache = value; }
    }
}
