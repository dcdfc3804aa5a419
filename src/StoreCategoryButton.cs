/*
 * Tints a store category button's label with the highlight or normal team text color, depending on
 * whether it is selected.
 */
using UnityEngine;

public class StoreCategoryButton : MonoBehaviour
{
    public string tabId = string.Empty;

    [SerializeField] private TeamColorWidget labelColor;

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            labelColor.colorLookup = TeamUI.ColorLookup.ButtonHighlightText;
        }
        else
        {
            labelColor.colorLookup = TeamUI.ColorLookup.ButtonText;
        }
        labelColor.UpdateWidget();
    }
}
