/*
 * News categories; None is 0 and the default, followed by Play through Options.
 */
namespace Slot_v2.Enums 
{
	public enum NewsType
    {
        None,
        Play,
        Training,
        Rest,
        Ad,
        Multiplayer,
        Options
    }
}
