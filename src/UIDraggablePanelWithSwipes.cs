using UnityEngine;

/// <summary>
/// A draggable panel that also reports a mostly sideways drag longer than the threshold, on
/// release, as a swipe.
/// </summary>
public class UIDraggablePanelWithSwipes : UIDraggablePanel
{
	public enum SwipeDirection
	{
		Left,
		Right
	}

	public delegate void SwipeHandler(SwipeDirection direction);

	public SwipeHandler onSwipe;
	public float swipeThreshold = 50f;

	private Vector2 dragTotal;

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			dragTotal = Vector2.zero;
		}
		else if (onSwipe != null && Mathf.Abs(dragTotal.x) > swipeThreshold && Mathf.Abs(dragTotal.x) > Mathf.Abs(dragTotal.y))
		{
			onSwipe(dragTotal.x < 0f ? SwipeDirection.Left : SwipeDirection.Right);
		}
	}

	void OnDrag(Vector2 delta)
	{
		dragTotal += delta;
	}
}
