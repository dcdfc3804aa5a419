/*
 * Recolours a category tab's label: SetSelected picks ButtonText when selected and
 * ButtonHighlightText otherwise, then refreshes the TeamColorWidget.
 */
using UnityEngine;

public class CareerCategoryButton : MonoBehaviour
{
	public string tabId = string.Empty;

	[SerializeField]
	private TeamColorWidget labelColor;

	
	public void SetSelected(bool selected)
	{
		if(selected)
		{
			labelColor.colorLookup = TeamUI.ColorLookup.ButtonText;
		}else{
			labelColor.colorLookup = TeamUI.ColorLookup.ButtonHighlightText;
		}
		
		labelColor.UpdateWidget();
	}
	
	
}
