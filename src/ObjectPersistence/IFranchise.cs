/*
 * A franchise's identity and league, plus a Weight, its teams and a separate MainTeam.
 */
namespace ObjectPersistence
{
    public interface IFranchise
    {
        int Id { get; set; }
        string Name { get; set; }
        string Location { get; set; }
        string League { get; set; }
        float Weight { get; set; }
        ITeam[] Teams { get; }
        ITeam MainTeam { get; }
    }
}
