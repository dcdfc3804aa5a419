/*
 * Plays UI sound effects by name through AudioController when the object receives press and click
 * messages. A press plays a button-down sound, and a click with the trigger set to OnClick plays a
 * sound chosen by button type, plus an optional panel sound.
 */
using UnityEngine;

public class UIAudioSFX : MonoBehaviour {
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease };
    public enum ButtonType { generic, toggle, purchase, train, purchaseConfirm, equip, none};
    public ButtonType buttonType = ButtonType.generic;
    public Trigger trigger = Trigger.OnClick;
    public bool panelSlide = false;
    void Start () 
    {

    }
    /// <summary>
    /// Ignores the trigger setting, so every press plays this sound; a release (isPressed false)
    /// plays nothing.
    /// </summary>
    void OnPress (bool isPressed) 
    {
        if (isPressed == true) 
        {
            AudioController.Play ("UI_Button_Down", 1.0f, 0.0f, 0.0f); 
        }
    }
    void OnClick ()
    {
            if (this.trigger == UIAudioSFX.Trigger.OnClick) 
            {
                // Stays null for none, so no type sound plays; e.g. a toggle with panelSlide plays
                // UI_Toggle, then UI_Panel.
                string sfx = null;
	            if (this.buttonType == ButtonType.generic)
	            {
	                sfx = "UI_Button_Up";
	            } 
	            else if (this.buttonType == ButtonType.toggle) 
	            {
	                sfx = "UI_Toggle";
	            }
	            else if (this.buttonType == ButtonType.purchase)
	            { 
	                sfx = "UI_Purchase";
	            }
	            else if (this.buttonType == ButtonType.train)
	            {
	                sfx = "UI_Train";
	            }
	            else if (this.buttonType == ButtonType.purchaseConfirm)
	            {
	                sfx = "UI_Purchase_Confirm";
	            }
	            else if (this.buttonType == ButtonType.equip)
	            {
	                sfx = "UI_Equip";
	            }	            
	            else if (this.buttonType == ButtonType.none)
	            {
	                sfx = null;
	            }
	            if (sfx != null)
	            {
	                AudioController.Play (sfx, 1.0f, 0.0f, 0.0f);
	            }
	            // Checked apart from buttonType, so UI_Panel plays even when buttonType is none.
	            if (this.panelSlide) 
	            {
                    AudioController.Play ("UI_Panel", 1.0f, 0.0f, 0.0f);
	            }
            }
    }
}
