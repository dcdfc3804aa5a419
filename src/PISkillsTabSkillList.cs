/*
 * Sizes a clipped skill list to the screen height and sends its swipes to the parent PISkillsTab.
 * OnUIResized only sets a flag, and the next LateUpdate applies it, so several resize calls in one
 * frame cause a single layout.
 */
using UnityEngine;


public class PISkillsTabSkillList : MonoBehaviour
{
    private UIPanel panel;
    private UIDraggablePanelWithSwipes dragPanel;
    private bool resize;


    void Start()
    {
        panel = GetComponent<UIPanel>();
        dragPanel = GetComponent<UIDraggablePanelWithSwipes>();
        dragPanel.onSwipe = NGUITools.FindInParents<PISkillsTab>(gameObject).OnSwipe;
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
        panel.transform.localPosition = new Vector3(0f, -40f, 0f);
        Vector4 clipRange = panel.clipRange;
        // The height is the screen height in dips minus 294 (40 + 254), and the centre is moved
        // down by half of it so the top edge sits at the panel origin; e.g. 1024 gives a height of
        // 730 and y -365.
        clipRange.w = ScreenManager.ScreenDipHeight - (40f + 254f);
        clipRange.y = -clipRange.w / 2f;
        panel.clipRange = clipRange;
        dragPanel.RestrictWithinBounds(false);
    }
}
