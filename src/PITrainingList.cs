/*
 * Sizes the clipped training list to the screen and sends its swipes to the parent PITrainingTab.
 * OnUIResized only sets a flag, and the next LateUpdate applies the resize once.
 */
using UnityEngine;


public class PITrainingList : MonoBehaviour
{
    private UIPanel panel;
    private UIDraggablePanelWithSwipes dragPanel;
    private bool resize;
	
	
	void Start()
	{
	    panel = NGUITools.FindInParents<UIPanel>(gameObject);
	    dragPanel = NGUITools.FindInParents<UIDraggablePanelWithSwipes>(gameObject);
        dragPanel.onSwipe = NGUITools.FindInParents<PITrainingTab>(gameObject).OnSwipe;
	}

    void LateUpdate()
    {
        if (resize)
        {
            Resize();
            resize = false;
        }
    }

    public void OnUIResized()
    {
        resize = true;
    }

    private void Resize()
    {
        panel.transform.localPosition = new Vector3(0f, 0f, 0f);

        Vector4 clipRange = panel.clipRange;
        // The clip height is the screen height in dips minus 246, with the centre half that height
        // down so the top edge stays at the origin; e.g. 1024 gives 778 and y -389.
        clipRange.w = ScreenManager.ScreenDipHeight - 246f;
        clipRange.y = -clipRange.w / 2f;
        panel.clipRange = clipRange;
    }
}
