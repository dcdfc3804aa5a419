using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// Franchise tab of the career creation screen: one TeamContainer per top-tier team, in name
/// order. A click hands the team to NewSelectTeam, which broadcasts the choice back.
/// </summary>
public class STFranchisePanel : MonoBehaviour
{
	[SerializeField] private TeamContainer teamContainerPrefab;
	[SerializeField] private UITablePositioned teamTable;

	private List<TeamContainer> teamContainers = new List<TeamContainer>();

	public IEnumerator Populate()
	{
		foreach (TeamContainer container in teamContainers)
		{
			Destroy(container.gameObject);
		}
		teamContainers.Clear();

		List<ITeam> teams = DataManager.Instance.TeamDataStore.GetTeams()
			.Where(team => team.TeamTier == Tier.CYVERA)
			.OrderBy(team => team.Location).ToList();

		for (int i = 0; i < teams.Count; i++)
		{
			TeamContainer container = Instantiate(teamContainerPrefab) as TeamContainer;
			container.name = string.Format("{0:D2}_Team", i);
			container.transform.parent = teamTable.transform;
			container.transform.localScale = Vector3.one;
			container.transform.localPosition = Vector3.zero;
			container.TeamIconName = teams[i].ShortName;
			container.FullTeamName = teams[i].Location + " " + teams[i].Name;
			container.Team = teams[i];
			container.Selected = false;
			container.TeamContainerClickedEventHandler += OnTeamContainerClicked;
			teamContainers.Add(container);
		}

		// The table measures the new containers a frame after they are made.
		yield return null;
		teamTable.Reposition();
	}

	private void OnTeamContainerClicked(object sender, TeamContainerEventArgs e)
	{
		NGUITools.FindInParents<NewSelectTeam>(gameObject).OnTeamSelected(e.Team);
	}

	private void OnTeamChanged(ITeam team)
	{
		foreach (TeamContainer container in teamContainers)
		{
			container.Selected = (container.Team == team);
		}
	}

	private void OnClearTeam()
	{
		foreach (TeamContainer container in teamContainers)
		{
			container.Selected = false;
		}
	}
}
