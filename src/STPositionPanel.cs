/*
 * Builds the position list for career creation. Populate fills the table with one
 * PositionContainer per PlayerRole except None and subscribes to its click. A click passes the
 * role to the NewSelectTeam above, and OnRoleChanged marks the matching container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// Position tab of the career creation screen: one PositionContainer per playing role. A click
/// hands the role to NewSelectTeam, which broadcasts the choice back.
/// </summary>
public class STPositionPanel : MonoBehaviour
{
	[SerializeField] private PositionContainer positionContainerPrefab;
	[SerializeField] private UITablePositioned positionTable;

	private List<PositionContainer> positionContainers = new List<PositionContainer>();

	/// <summary>
	/// Old containers are destroyed first; Object.Destroy only takes effect at the end of the
	/// frame, so the one-frame wait before Reposition lets the table lay out just the new ones.
	/// </summary>
	public IEnumerator Populate()
	{
		foreach (PositionContainer container in positionContainers)
		{
			Destroy(container.gameObject);
		}
		positionContainers.Clear();

		foreach (PlayerRole role in Enums.Get<PlayerRole>())
		{
			if (role == PlayerRole.None)
			{
				continue;
			}

			PositionContainer container = Instantiate(positionContainerPrefab) as PositionContainer;
			// Two-digit numbers, e.g. role 3 gives 03_Position, keep the alphabetical order of
			// names the same as role order for values under 100.
			container.name = string.Format("{0:D2}_Position", (int)role);
			container.transform.parent = positionTable.transform;
			// Scale and position are reset after parenting, since setting the parent keeps the
			// world transform.
			container.transform.localScale = Vector3.one;
			container.transform.localPosition = Vector3.zero;
			container.positionId = role.ToString();
			container.PositionName = Language.Get("PlayerRole_" + role).ToUpper();
			container.Selected = false;
			container.PositionContainerClickedEventHandler += OnPositionContainerClicked;
			positionContainers.Add(container);
		}

		yield return null;
		positionTable.Reposition();
	}

	private void OnPositionContainerClicked(object sender, PositionContainerEventArgs e)
	{
		// Walks up from this panel; without a NewSelectTeam above, the lookup gives null and the
		// call throws.
		NGUITools.FindInParents<NewSelectTeam>(gameObject).OnPositionSelected(((PositionContainer)sender).Role);
	}

	private void OnRoleChanged(PlayerRole role)
	{
		foreach (PositionContainer container in positionContainers)
		{
			// Only the containers whose role equals role end up selected; all others are cleared.
			container.Selected = (container.Role == role);
		}
	}
}
