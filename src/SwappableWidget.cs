/*
 * Shows exactly one of two objects, chosen by assigning SwapState.
 */
using UnityEngine;

public class SwappableWidget : MonoBehaviour {
    public UnityEngine.GameObject activeGameObject;
    public UnityEngine.GameObject inactiveGameObject;
    public TeamColorWidget iconColor;

    public enum WidgetSwapState
    {
        Active,
        Inactive
    }

    /// <summary>
    /// Defaults to Active, but the setter is not run for this default, so both objects keep their
    /// scene state until SwapState is assigned.
    /// </summary>
    private WidgetSwapState swapState;
    public WidgetSwapState SwapState
    {
        get
        {
            return this.swapState;
        }
        set
        {
            this.swapState = value;
            // Each state enables one object and disables the other, so one object is always left
            // visible.
            if(this.swapState == WidgetSwapState.Active)
            {
                NGUITools.SetActive(this.activeGameObject, true);
                NGUITools.SetActive(this.inactiveGameObject, false);
            }
            else
            {
                NGUITools.SetActive(this.activeGameObject, false);
                NGUITools.SetActive(this.inactiveGameObject, true);
            }
        }
    }
}
