/*
 * Player roles; None is -1, so Pitcher is 0 and the default value.
 */
namespace Torbenia.Sports.Baseball.Enums
{
	public enum PlayerState
    {
        None = -1,
        Pitcher,
        Fielder,
        Baseman,
        Catcher,
        Batter,
        Runner
    }
}
