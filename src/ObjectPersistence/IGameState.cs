/*
 * Marker interface with no members.
 */
namespace ObjectPersistence
{
    public interface IGameState
    {
    }
}
