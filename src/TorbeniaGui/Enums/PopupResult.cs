/*
 * Popup outcomes; None is 0 and the default, and OK through No are 1 to 4.
 */
namespace TorbeniaGui.Enums
{
	public enum PopupResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
