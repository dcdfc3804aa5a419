/*
 * Read-only franchise lookups: by id for one result, or by name or location for a list of matches.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
    public interface IFranchiseProvider
    {
        List<IFranchise> GetFranchises();
        IFranchise GetFranchiseById(int id);
        List<IFranchise> GetFranchisesByName(string name);
        List<IFranchise> GetFranchisesByLocation(string location);
    }
}
