/*
 * Player lookups and edits: one player by id; lists by name, age or team, where the team can be an
 * ITeam or its id; and removal by instance or by id.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
    public interface IPlayerProvider
    {
        IEnumerable<IPlayer> GetPlayers();
        IPlayer GetPlayerById(int id);
        List<IPlayer> GetPlayersByName(string name);
        List<IPlayer> GetPlayersByAge(int age);
        List<IPlayer> GetPlayersByTeam(int teamId);
        List<IPlayer> GetPlayersByTeam(ITeam team);
        void AddPlayer(IPlayer player);
        void RemovePlayer(int playerId);
        void RemovePlayer(IPlayer player);
    }
}
