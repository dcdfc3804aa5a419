/*
 * Shows the human player's skill pages and moves between them on swipes. Pages are addressed by
 * names of the form Page_NN. Start snaps the TransitionTargets to the current page. UpdateInfo
 * gives each page a skill group, in an order chosen by whether the player is a pitcher. OnSwipe
 * steps curPage and animates to the child with that name, and OnUIResized is passed on to the
 * first skill list under each child.
 */
using ObjectPersistence;
using UnityEngine;


public class PISkillsTab : MonoBehaviour
{
    /// <summary>
    /// {0:D2} pads the index to two digits, so page 0 is Page_00 and page 3 is Page_03; these names
    /// must match child objects and transition targets.
    /// </summary>
    private static readonly string PageNameFormat = "Page_{0:D2}";
    private TransitionTargets transition;
    private int curPage;
    
    [SerializeField]
    private PISkillsPage[] skillPages;


    void Start()
    {
        transition = GetComponent<TransitionTargets>();
        transition.ForceToTarget(string.Format(PageNameFormat, curPage));
    }

    public void UpdateInfo()
    {
        // Row 0 is used for pitchers and row 1 for every other role; the groups go to skillPages
        // in order, so skillPages needs at least four elements.
        SkillGroupType[][] skillGroups = new SkillGroupType[][]
        {
            new SkillGroupType[] {
				SkillGroupType.Pitching,
				SkillGroupType.Fielding,
				SkillGroupType.Batting,
				SkillGroupType.Running,
			},
			new SkillGroupType[] {
                SkillGroupType.Fielding,
				SkillGroupType.Batting,
				SkillGroupType.Running,
				SkillGroupType.Pitching,
			}
		};

        int i = 0;
        foreach (SkillGroupType skillGroup in skillGroups[CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher ? 0 : 1])
        {
            skillPages[i].PopulateForSkillGroup(skillGroup);
            ++i;
		}
	}

    public void OnSwipe(UIDraggablePanelWithSwipes.SwipeDirection direction)
    {
        // A right swipe goes back one page and stops at page 0; every other direction moves
        // forward.
        if (direction == UIDraggablePanelWithSwipes.SwipeDirection.Right)
        {
            if (curPage == 0)
                return;

            --curPage;
            string pageName = string.Format(PageNameFormat, curPage);
            transition.TransitionToTarget(pageName);
        }
        else
        {
            // The index is raised first and then lowered again when no child has that name, so
            // curPage stays on an existing page.
            ++curPage;
            string pageName = string.Format(PageNameFormat, curPage);

            // These pages don't exist.
            if (transform.FindChild(pageName) == null)
            {
                --curPage;
                return;
            }
            transition.TransitionToTarget(pageName);
        }
    }

    public void OnUIResized()
    {
        // The search includes inactive objects and takes the first match, so each child must
        // contain a PISkillsTabSkillList.
        for (int i = 0; i < transform.GetChildCount(); ++i)
        {
            PISkillsTabSkillList[] skillLists = transform.GetChild(i).GetComponentsInChildren<PISkillsTabSkillList>(true);
            skillLists[0].OnUIResized();
        }
    }
}
