/*
 * Tracks a confirm control's enabled flag and recolors its sprite widget, using team primary when
 * enabled and normal text otherwise.
 */
using UnityEngine;
public class ConfirmButton : MonoBehaviour
{
	/// <summary>
	/// Starts true, and only SetEnabled changes it.
	/// </summary>
	private bool isEnabled = true;
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
	}

	[SerializeField] TeamColorWidget spriteColor;


	public void SetEnabled(bool enabled)
	{
		isEnabled = enabled;
		if(enabled)
		{
			spriteColor.colorLookup = TeamUI.ColorLookup.TeamPrimary;
			spriteColor.UpdateWidget();
		}
		else
		{
			spriteColor.colorLookup = TeamUI.ColorLookup.NormalText;
			spriteColor.UpdateWidget();
		}
	}
}
