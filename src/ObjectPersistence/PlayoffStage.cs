/*
 * Playoff stages from Wildcard at 0 to World at 3, with the type spelled PlayOffStage.
 */
namespace ObjectPersistence
{
    public enum PlayOffStage
    {
        Wildcard, Division, League, World
    }
}
