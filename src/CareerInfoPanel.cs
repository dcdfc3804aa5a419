/*
 * Shows the human player's franchise, team, salary and role in four label items, then resets the
 * scroll position and binds the swipe handler. Resize and the right-swipe toggle behave as in the
 * history panel.
 */
using UnityEngine;

using ObjectPersistence;

public class CareerInfoPanel : MonoBehaviour
{
    [SerializeField] CareerInfoItem franchiseItem;
    [SerializeField] CareerInfoItem teamItem;
    [SerializeField] CareerInfoItem salaryItem;
    [SerializeField] CareerInfoItem positionItem;

    public void UpdateInfo()
    {
        IPlayer player = CYVERAGameState.Instance.HumanPlayer;
        franchiseItem.SetInfo(player.Team.TeamFranchise.Name);
        teamItem.SetInfo(player.Team.Name);
        salaryItem.SetInfo("(NYI)");
        positionItem.SetInfo(player.Role.ToString());

        // Reset drag position ...
        UIDraggablePanelWithSwipes panel = GetComponent<UIDraggablePanelWithSwipes>();
        panel.ResetPosition();

        // ... and re-register event
        panel = GetComponent<UIDraggablePanelWithSwipes>();
        panel.onSwipe = OnSwipe;
    }

    public void Resize(float topMargin, float bottomMargin)
    {
        transform.localPosition = new Vector3(0f, ScreenManager.ScreenDipHeight / 2f - topMargin, 0f);

        UIPanel panel = GetComponent<UIPanel>();
        // This is the height left between the two margins, for example 1024 - 120 - 120 = 784.
        float newHeight =
            ScreenManager.ScreenDipHeight - topMargin - bottomMargin;
        Vector4 v4 = panel.clipRange;
        // Centring the clip at minus half its height makes it extend downward from the panel's
        // origin.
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
