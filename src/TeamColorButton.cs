/*
 * Recolours a TeamColorWidget for press, focus and disabled states by switching its colour lookup
 * and redrawing it. The lookup the widget has at Start is kept as the base colour.
 */
using UnityEngine;
using ObjectPersistence;

public class TeamColorButton : MonoBehaviour {
    
    [SerializeField]
    private TeamColorWidget targetColorWidget;

    [SerializeField]
    private TeamUI.ColorLookup pressColor = TeamUI.ColorLookup.HighlightText;
    [SerializeField]
    private TeamUI.ColorLookup disableColor = TeamUI.ColorLookup.ButtonDisableText;

    private TeamUI.ColorLookup baseColor;
    private bool focused = false;

    void Start()
    {
        if (this.targetColorWidget == null)
        {
            return;
        }
        // Captured once, so a later change to the widget's lookup is lost the next time the base
        // colour is restored.
        this.baseColor = targetColorWidget.colorLookup;
    }

    void OnPress(bool pressed)
    {
        if (this.enabled == false || this.targetColorWidget == null)
        {
            return;
        }

        // While focused, the press colour stays on after release.
        if (pressed || this.focused)
        {
            this.targetColorWidget.colorLookup = this.pressColor;
            this.targetColorWidget.UpdateWidget();
        }
        else
        {
            this.targetColorWidget.colorLookup = this.baseColor;
            this.targetColorWidget.UpdateWidget();
        }
    }
    /// <summary>
    /// Does nothing while this component is disabled or has no widget; otherwise it restores the
    /// base colour or applies disableColor.
    /// </summary>
    public void SetButtonEnabled(bool buttonEnable)
    {
        if (this.enabled == false || this.targetColorWidget == null)
        {
            return;
        }

        if (buttonEnable)
        {
            this.targetColorWidget.colorLookup = this.baseColor;
            this.targetColorWidget.UpdateWidget();
        }
        else
        {
            this.targetColorWidget.colorLookup = this.disableColor;
            this.targetColorWidget.UpdateWidget();
        }
    }
    public void SetFocused(bool focused)
    {
        this.focused = focused;
        // Reapplies the colour at once: the press colour if focused, otherwise the base colour.
        OnPress(false);
    }
}
