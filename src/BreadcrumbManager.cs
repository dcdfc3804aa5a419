using UnityEngine;

/// <summary>
/// The legacy team select screen's three steps (franchise, position, player info): a step's icon is
/// clickable once it has been reached, and a click slides the content panel to that step.
/// </summary>
public class BreadcrumbManager : MonoBehaviour
{
	public enum BreadcrumbState
	{
		Franchise,
		Position,
		PlayerInfo
	}

	[SerializeField] private ContentPanel contentPanel;
	[SerializeField] private TransitionTargets transition;
	[SerializeField] private BoxButton[] stepButtons;
	[SerializeField] private UISprite teamIcon;
	[SerializeField] private UISprite positionIcon;

	public string TeamIconSpriteName
	{
		set { teamIcon.spriteName = value; }
	}

	public string PositionIconSpriteName
	{
		set { positionIcon.spriteName = value; }
	}

	public void ActivateState(BreadcrumbState state)
	{
		for (int i = 0; i < stepButtons.Length; i++)
		{
			stepButtons[i].SetState(i <= (int)state ? BoxButton.eButtonState.Enabled : BoxButton.eButtonState.Disabled);
		}
	}

	public void ResetCreation()
	{
		ActivateState(BreadcrumbState.Franchise);
		TeamIconSpriteName = string.Empty;
		PositionIconSpriteName = string.Empty;
	}

	public void Show()
	{
		transition.TransitionToTarget("Show");
	}

	public void Hide()
	{
		transition.TransitionToTarget("Hide");
	}

	public void OnFranchiseIconClicked()
	{
		contentPanel.TransitionToFranchisePanel();
	}

	public void OnPositionIconClicked()
	{
		contentPanel.TransitionToPositionPanel();
	}

	public void OnPlayerInfoIconClicked()
	{
		contentPanel.TransitionToPlayerInfoPanel();
	}
}
