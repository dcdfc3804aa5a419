/*
 * Masks everything outside a rectangle. CoverArea activates the object and moves the top cover
 * sprite to the rect's top edge and the bottom sprite to its bottom edge. DisableCover hides the
 * whole backing.
 */
using UnityEngine;

public class CoverBacking : MonoBehaviour {
	
	public enum Anchor {
		Center,
		Top,
		Bottom
	}
	
	[SerializeField]
	private UISprite topCover;
	[SerializeField]
	private UISprite bottomCover;
	
	public void CoverArea(Rect rect, Anchor anchor) {
		gameObject.SetActive(true);
		
		float correctionValue = 0;
		
		// Top and Bottom anchors shift both edges by half the screen height in DIPs. For example,
		// a rect from y 0 to 100 with the Top anchor on a 640-high screen puts the covers at 420
		// and 320.
		if (anchor == Anchor.Top) {
			correctionValue = ScreenManager.ScreenDipHeight / 2;
		}
		else if (anchor == Anchor.Bottom) {
			correctionValue = -ScreenManager.ScreenDipHeight / 2;
		}
		
		topCover.transform.localPosition = new Vector3(0, rect.yMax + correctionValue);
		bottomCover.transform.localPosition = new Vector3(0, rect.yMin + correctionValue);
	}
	
	public void DisableCover() {
		gameObject.SetActive(false);
	}
}
