/*
 * Sets up a scrollable goal list: UpdateInfo resets its scroll position and routes swipes so that
 * a right swipe toggles the CareerPanel. Resize fits the panel between a top and a bottom margin.
 */
using UnityEngine;
using ObjectPersistence;

public class CareerGoalPanel : MonoBehaviour
{

	[SerializeField]
	private GameObject itemPrefab;
	
	public void UpdateInfo()
	{
		var panel = GetComponent<UIDraggablePanelWithSwipes>();
		panel.ResetPosition();
		panel = GetComponent<UIDraggablePanelWithSwipes>();
		panel.onSwipe = OnSwipe;
	}
	
	public void Resize(float topMargin, float bottomMargin)
	{
		transform.localPosition = new Vector3(0, (ScreenManager.ScreenDipHeight / 2) - topMargin, 0);
		UIPanel panel = GetComponent<UIPanel>();
		float height = ScreenManager.ScreenDipHeight - topMargin - bottomMargin;
		Vector4 range = panel.clipRange;
		// Example: a ScreenDipHeight of 960 with margins 100 and 60 gives y = 380, a clip height
		// of 800 and a centre of -400, so the clip hangs down from the panel's top edge.
		range.y = -height / 2;
		range.w = height;
		
		panel.clipRange = range;
	}
	
	private void OnSwipe(UIDraggablePanelWithSwipes.SwipeDirection direction)
	{
		if(direction == UIDraggablePanelWithSwipes.SwipeDirection.Right)
		{
			CareerPanel.Toggle();
		}
	}
}
