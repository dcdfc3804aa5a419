/*
 * Marker states for a match player; None is 0 and therefore the default value.
 */
namespace Slot_v2.Enums 
{
	public enum MatchPlayerMarkerState
    {
		None,
        Run,
        Walk,
        Out,
        Safe,
        Steal
    }
}
