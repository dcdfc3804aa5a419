using UnityEngine;

/// <summary>
/// The game's standard button: a box background ("Base" sprite) and a label, sized through the
/// ButtonWrapper on the same object. A click sends FunctionName to the target with the button's
/// GameObject. A disabled button ignores clicks; a focus-on-click button stays focused once clicked.
/// </summary>
public class BoxButton : MonoBehaviour
{
	public enum eButtonState
	{
		Enabled,
		Disabled,
		Focused,
		Pressed
	}

	public GameObject target;
	[SerializeField] private string functionName;
	[SerializeField] private bool isFocusOnClicked;

	private eButtonState state = eButtonState.Enabled;

	public string FunctionName
	{
		get { return functionName; }
		set { functionName = value; }
	}

	public bool IsFocusOnClicked
	{
		get { return isFocusOnClicked; }
		set { isFocusOnClicked = value; }
	}

	public void SetState(eButtonState newState)
	{
		state = newState;

		if (collider != null)
		{
			collider.enabled = (newState != eButtonState.Disabled);
		}

		TeamUI.ColorLookup background = TeamUI.ColorLookup.ButtonBackground;
		TeamUI.ColorLookup text = TeamUI.ColorLookup.ButtonText;
		if (newState == eButtonState.Disabled)
		{
			background = TeamUI.ColorLookup.ButtonDisableBackground;
			text = TeamUI.ColorLookup.ButtonDisableText;
		}
		else if (newState != eButtonState.Enabled)
		{
			background = TeamUI.ColorLookup.ButtonHighlightBackground;
			text = TeamUI.ColorLookup.ButtonHighlightText;
		}

		Transform baseTransform = transform.FindChild("Base");
		SetColor(baseTransform != null ? baseTransform.GetComponent<TeamColorWidget>() : null, background);
		UILabel label = GetComponentInChildren<UILabel>();
		SetColor(label != null ? label.GetComponent<TeamColorWidget>() : null, text);
	}

	private static void SetColor(TeamColorWidget widget, TeamUI.ColorLookup lookup)
	{
		if (widget != null)
		{
			widget.colorLookup = lookup;
			widget.UpdateWidget();
		}
	}

	void OnPress(bool pressed)
	{
		if (state == eButtonState.Disabled || state == eButtonState.Focused)
		{
			return;
		}
		SetState(pressed ? eButtonState.Pressed : eButtonState.Enabled);
	}

	void OnClick()
	{
		if (state == eButtonState.Disabled)
		{
			return;
		}

		if (isFocusOnClicked)
		{
			SetState(eButtonState.Focused);
		}

		if (target != null && !string.IsNullOrEmpty(functionName))
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
