using UnityEngine;

/// <summary>
/// Attaching this script to a button will make it so pressing the specified key has the same effect as clicking it.
/// Example: Press 'Space' to click the 'Jump' button.
/// </summary>

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	public KeyCode keyCode;
	
	void Update ()
	{
		// Skipped while a text input has focus, so typing doesn't trigger the button.
		if (!UICamera.inputHasFocus)
		{
			if (keyCode == KeyCode.None) return;
			if (Input.GetKeyDown(keyCode)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			// Release sends OnPress(false) and then OnClick, the same order as a real click.
			if (Input.GetKeyUp(keyCode)) { SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver); SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
		}
	}
}
