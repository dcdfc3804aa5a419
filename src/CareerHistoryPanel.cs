/*
 * Fills a scrolling history list with three rows built from a prefab, each populated for the
 * current game date, and fits the panel's clip area between given top and bottom margins.
 * UpdateInfo resets the drag panel, binds its swipe handler, destroys the old rows, adds new ones
 * and then repositions the table. A right swipe toggles the career panel.
 */
using UnityEngine;

using ObjectPersistence;

public class CareerHistoryPanel : MonoBehaviour
{
    [SerializeField] GameObject itemPrefab;
    [SerializeField] UITablePositioned table;

    public void UpdateInfo()
    {
        // Reset drag position ...
        UIDraggablePanelWithSwipes panel = GetComponent<UIDraggablePanelWithSwipes>();
        panel.ResetPosition();

        // ... and re-register event
        panel = GetComponent<UIDraggablePanelWithSwipes>();
        panel.onSwipe = OnSwipe;

        for (int i = 0; i < table.transform.GetChildCount(); ++i)
        {
            // Destroy takes effect only at the end of the frame, so each old row is deactivated
            // first to hide it at once.
            table.transform.GetChild(i).gameObject.SetActive(false);
            Destroy(table.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < 3; ++i)
        {
            GameObject o = NGUITools.AddChild(table.gameObject, itemPrefab);
            // Names come out as 00_Item, 01_Item and 02_Item.
            o.name = string.Format("{0:D2}_Item", i);
            CareerHistoryItem info = o.GetComponent<CareerHistoryItem>();
            info.PopulateForDate(CYVERAGameState.Instance.CurrentDate);
        }

        table.Reposition();
    }

    public void Resize(float topMargin, float bottomMargin)
    {
        // The panel's top edge sits topMargin below the screen's top, with the origin at screen
        // centre: a height of 1024 and a margin of 120 give y = 392.
        transform.localPosition = new Vector3(0f, ScreenManager.ScreenDipHeight / 2f - topMargin, 0f);

        UIPanel panel = GetComponent<UIPanel>();
        float newHeight = ScreenManager.ScreenDipHeight -
            topMargin - bottomMargin;
        Vector4 v4 = panel.clipRange;
        // The clip area is centred at -newHeight/2, so it hangs down from the panel origin: 1024 -
        // 120 - 120 = 784 gives a centre of -392 and a height of 784.
        v4.y = -(newHeight / 2f);
        v4.w = newHeight;
        panel.clipRange = v4;
    }

    private void OnSwipe(UIDraggablePanelWithSwipes.SwipeDirection direction)
    {
        if (direction == UIDraggablePanelWithSwipes.SwipeDirection.Right)
        {
            CareerPanel.Toggle();
        }
    }
}
