/*
 * Stat categories whose members carry explicit hexadecimal values rather than 0, 1 and 2.
 */
namespace ObjectPersistence
{
    public enum PlayerStatTypeCategory
    {
        Batting = 0x10,
        Pitching = 0x19,
        Fielding = 0x24
    }
}
