using UnityEngine;

/// <summary>
/// Simple event-based button.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	// Whether this button is currently enabled
	public bool isEnabled
	{
		// The collider's enabled flag is the button state. Without a collider the button always
		// reads as disabled and the setter does nothing.
		get
		{
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				// Recolors only on an actual change, fading over 0.15s.
				UpdateColor(value, false);
			}
		}
	}

	/// <summary>
	/// Update the button's color based on whether it's enabled or not.
	/// </summary>

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			// Init runs first so the default color is captured before any tween changes it.
			if (!mStarted)
			{
				mStarted = true;
				Init();
			}

			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode snaps to the color and stops the tween.
			if (immediate) { tc.color = c; tc.enabled = false; }
		}
	}
	
	protected override void OnEnable ()
	{
		if (isEnabled) base.OnEnable();
		else UpdateColor(false, true);
	}

	/// <summary>
	/// A disabled button ignores hover and press.
	/// </summary>
	public override void OnHover (bool isOver) { if (isEnabled) base.OnHover(isOver); }
	public override void OnPress (bool isPressed) { if (isEnabled) base.OnPress(isPressed); }
}
