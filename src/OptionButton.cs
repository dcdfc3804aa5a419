/*
 * Marks one sound or music option button as selected or not by swapping its frame sprite and
 * turning its team-colour tint on or off; whichOption and optionValue tell OptionsPanel which
 * setting to change and to what.
 */
using UnityEngine;

public class OptionButton : MonoBehaviour {

	public enum WhichOption {
		Sound,
		Music
	}
	
	public WhichOption whichOption;
	public float optionValue = 1.0f;
	
	private TeamColorWidget frameColor;
	private UISprite frame;
	
	private static readonly string offSpriteName = "backing";
	private static readonly string onSpriteName = "backing_selected";
	
	// Use this for initialization
	void Awake () {
		frame = GetComponentInChildren<UISprite>();
		frameColor = frame.GetComponent<TeamColorWidget>();
	}
	
	public void SetSelected(bool selected)
	{
		if (selected)
		{
			frame.spriteName = onSpriteName;
			frameColor.enabled = true;
			frameColor.UpdateWidget();
		}
		else {
			frame.spriteName = offSpriteName;
			frame.color = Color.white;
			frameColor.enabled = false;
		}
	}
}
