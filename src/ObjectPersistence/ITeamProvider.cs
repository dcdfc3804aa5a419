/*
 * Team lookups and edits: one team by id, lists by name or location, and adding or removing by
 * instance or by id.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
    public interface ITeamProvider
    {
        ITeam GetTeamById(int id);
        IEnumerable<ITeam> GetTeams();
        List<ITeam> GetTeamsByName(string name);
        List<ITeam> GetTeamsByLocation(string location);
        void AddTeam(ITeam team);
        void RemoveTeam(int teamId);
        void RemoveTeam(ITeam team);
    }
}
