using UnityEngine;

/// <summary>
/// Sits on every screen root and tells the screen when the resolution changes (also on its first
/// frame). The gizmo draws the screen region while editing a screen on its own.
/// </summary>
public class UIResizer : MonoBehaviour
{
	public enum GizmoRegion
	{
		None,
		Screen
	}

	public GizmoRegion gizmoRegion = GizmoRegion.Screen;
	public Camera uiCamera;

	private int lastWidth;
	private int lastHeight;

	void Update()
	{
		if (Screen.width != lastWidth || Screen.height != lastHeight)
		{
			lastWidth = Screen.width;
			lastHeight = Screen.height;
			ScreenBase screen = GetComponent<ScreenBase>();
			if (screen != null)
			{
				screen.OnUIResized();
			}
		}
	}
}
