/*
 * Query surface over a set of games. Most team lookups come in pairs, taking either an ITeam or a
 * team id, and the tier query can be narrowed to a date. GetBallGames returns every game as an
 * enumerable, while the filtered queries return lists. Games are added, removed by instance or by
 * id, or cleared all at once.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
    public interface IBallGameProvider
    {
        List<IBallGame> GetBallGamesByStatus(BallGameStatus status);
        IBallGame GetBallGameById(int id);
        IEnumerable<IBallGame> GetBallGames();
        List<IBallGame> GetBallGamesByLocation(string location);
        List<IBallGame> GetBallGamesByTeamMatch(ITeam teamOne, ITeam teamTwo);
        List<IBallGame> GetBallGamesByTeamMatch(int teamOneId, int teamTwoId);
        List<IBallGame> GetBallGamesWithTeam(ITeam team);
        List<IBallGame> GetBallGamesWithTeam(int teamId);
        List<IBallGame> GetBallGamesWithHomeclubTeam(ITeam team);
        List<IBallGame> GetBallGamesWithHomeclubTeam(int teamId);
        List<IBallGame> GetBallGamesWithVisitorTeam(ITeam team);
        List<IBallGame> GetBallGamesWithVisitorTeam(int teamId);
        List<IBallGame> GetBallGamesByDate(BallGameDate date);
        List<IBallGame> GetBallGamesInTier(Tier tier);
        List<IBallGame> GetBallGamesInTierByDate(BallGameDate date, Tier tier);
        void AddBallGame(IBallGame game);
        void RemoveBallGame(int gameId);
        void RemoveBallGame(IBallGame game);
        void ClearBallGames();
    }
}
