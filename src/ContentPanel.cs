using UnityEngine;

/// <summary>
/// Slides the legacy team select screen between its franchise, position and player info panels.
/// </summary>
public class ContentPanel : MonoBehaviour
{
	[SerializeField] private TransitionTargets transition;

	public void TransitionToFranchisePanel()
	{
		transition.TransitionToTarget("Franchise");
	}

	public void TransitionToPositionPanel()
	{
		transition.TransitionToTarget("Position");
	}

	public void TransitionToPlayerInfoPanel()
	{
		transition.TransitionToTarget("PlayerInfo");
	}

	public void Hide()
	{
		transition.TransitionToTarget("Hide");
	}
}
