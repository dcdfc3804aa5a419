/*
 * One scheduled game: a read-only date plus settable id, teams, status, scores, earnings, rating
 * and morale. Copy takes its argument's values into this instance. GamesOnDay builds one row per
 * IBallGame.
 */
namespace ObjectPersistence
{
    public interface IBallGame
    {
        int Id { get; set; }
        BallGameDate Date { get; }
        ITeam HomeclubTeam { get; set; }
        ITeam VisitorTeam { get; set; }
        BallGameStatus Status { get; set; }
        int HomeclubScore { get; set; }
        int AwayScore { get; set; }
        int CurrencyEarned { get; set; }
        int MLBucksEarned { get; set; }
        PostMatchSummary.PerformanceRating PerformanceRating { get; set; }
        float MoraleScore { get; set; }
        void Copy(IBallGame game);
        void Reset();
    }
}
