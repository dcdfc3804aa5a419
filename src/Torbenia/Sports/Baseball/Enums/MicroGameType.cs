/*
 * Micro game kinds; None is 0 and the default, with Batting through Catching following.
 */
namespace Torbenia.Sports.Baseball.Enums
{
	public enum MicroGameType
    {
        None,
        Batting,
        Pitching,
        Throwing,
        Catching
    }
}
