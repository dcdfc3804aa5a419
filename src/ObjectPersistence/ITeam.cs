/*
 * A team that is also the provider of its own games and players, so the IBallGameProvider and
 * IPlayerProvider queries work per team. League and division come both as strings and as enums.
 * Line-ups come either as a default or from GetCleverLineUp, which is told whether the user is
 * benched and whether this is the user's game.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
    public interface ITeam : IBallGameProvider, IPlayerProvider
    {
        int Id { get; set; }
        string Name { get; }
        string ShortName { get; }
        string Location { get; }
        Tier TeamTier { get; }
        string League { get; }
        eLeague LeagueEnum { get; }
        string Division { get; }
        eDivision DivisionEnum { get; }
        IFranchise TeamFranchise { get; set; }
        List<IPlayer> GetPlayersByRole(PlayerRole role);
        List<IPlayer> GetDefaultLineUp();
        List<IPlayer> GetCleverLineUp(bool userIsBenched, bool isUserGame);
        void Copy(ITeam team);
        ITeamStat GetStat(TeamStatType type);
        void IncrementStat(TeamStatType type, int amount);
        ITeamStat[] StoredStats { get; }
        ITeamStat[] Stats { get; }
    }
}
