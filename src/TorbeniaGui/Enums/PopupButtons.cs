/*
 * Button sets for a popup; OK is 0 and the default value.
 */
namespace TorbeniaGui.Enums
{
	public enum PopupButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }
}
