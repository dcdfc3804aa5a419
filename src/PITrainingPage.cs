/*
 * Fills a training page with the rest item and the skill group items, spread over frames by a
 * coroutine. PopulateForSkillGroup returns the started Coroutine, so a caller can yield until
 * filling is done. Rows named 00_SkillItem onward are reused if present; otherwise they are
 * created from the prefab and stacked 80 units apart. Setting hasChanged makes the next LateUpdate
 * reset the scroll position and ask the PITrainingList to resize its clip area.
 */
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;
using UnityEngine;


public class PITrainingPage : MonoBehaviour
{
    /// <summary>
    /// After each item the coroutine waits this many fixed-update steps, so item creation is spread
    /// out instead of done in one frame.
    /// </summary>
    private static readonly int ThrottleWaitFrames = 3;
    private static readonly float ItemHeight = 80f;
    [SerializeField]
    private GameObject trainingItemPrefab;
    private UIDraggablePanelWithSwipes dragPanel;
    private PITrainingList skillList;
    private UITablePositioned table;
    private bool hasChanged;
    private DataManager dataManager;

    
    void Awake()
    {
        // Each lookup takes index 0 of a search that includes inactive objects, so each component
        // must exist below the page even while it is hidden.
        dragPanel = GetComponentsInChildren<UIDraggablePanelWithSwipes>(true)[0];
        dragPanel.onSwipe = NGUITools.FindInParents<PITrainingTab>(gameObject).OnSwipe;
        skillList = GetComponentsInChildren<PITrainingList>(true)[0];
        table = GetComponentsInChildren<UITablePositioned>(true)[0];
    }

    public Coroutine PopulateForSkillGroup(SkillGroupType skillGroup)
    {
        return StartCoroutine(PopulateCoroutine(skillGroup));
    }

    public IEnumerator PopulateCoroutine(SkillGroupType skillGroup)
    {
        dataManager = (DataManager)FindObjectOfType(typeof(DataManager));

        hasChanged = true;
        // The Awake lookups are repeated so the fields are set before this coroutine uses them.
        dragPanel = GetComponentsInChildren<UIDraggablePanelWithSwipes>(true)[0];
        skillList = GetComponentsInChildren<PITrainingList>(true)[0];
        table = GetComponentsInChildren<UITablePositioned>(true)[0];

        // Only None fills the page; any other group leaves the items unchanged, and only the
        // LateUpdate reset happens.
        if (skillGroup == SkillGroupType.None)
        {
            int i = 0;
            // None marks the rest item; it comes third in the pitcher order (row 0) and fourth in
            // the order for other roles (row 1).
            SkillGroupType[][] skillGroups = new SkillGroupType[][]
            {
                new SkillGroupType[] {
					SkillGroupType.Pitching,
					SkillGroupType.Fielding,
					SkillGroupType.None,
					SkillGroupType.Batting,
					SkillGroupType.Running,
				},
				new SkillGroupType[] {
                    SkillGroupType.Fielding,
					SkillGroupType.Batting,
					SkillGroupType.Running,
					SkillGroupType.None,
					SkillGroupType.Pitching,
				}
			};
            var lastTraining = CYVERAGameState.Instance.Training.MostRecentTraining;
            var consecutiveDays = CYVERAGameState.Instance.Training.ConsecutiveTrainingDays;
            var lastSkillGroup = CYVERAGameState.Instance.Training.MostRecentSkillGroupTrained;
            foreach (SkillGroupType sg in skillGroups[CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher ? 0 : 1])
            {
                // A group that matches the last trained group continues its streak; e.g. with
                // ConsecutiveTrainingDays 2 and Batting last, Batting gets 3 and the others get 1.
                int consecutiveDaysForThisGroup = 1;
                if (sg == lastSkillGroup)
                {
                    consecutiveDaysForThisGroup = consecutiveDays + 1;
                }

                string itemName = string.Format("{0:D2}_SkillItem", i);
                Transform itemTransform = table.transform.FindChild(itemName);
                GameObject skillItemGo = null;
                if (itemTransform != null)
                {
                    skillItemGo = itemTransform.gameObject;
                }
                else
                {
                    skillItemGo = NGUITools.AddChild(table.gameObject, trainingItemPrefab);
                    // Only new items are positioned, 80 units apart by index; reused items keep
                    // their current position.
                    skillItemGo.transform.localPosition = new Vector3(0f, -(ItemHeight * i), 0f);
                }
                skillItemGo.name = string.Format("{0:D2}_SkillItem", i);
                var skillItem = skillItemGo.GetComponent<PITrainingItem>();
                if (sg == SkillGroupType.None)
                {
                    skillItem.SetupForRest(consecutiveDaysForThisGroup);
                }
                else
                {
                    skillItem.SetupForSkillGroup(sg, consecutiveDaysForThisGroup);
                }
                
                ++i;

                int wait = 0;
                while (wait < ThrottleWaitFrames)
                {
                    yield return new WaitForFixedUpdate();
                    ++wait;
                }
            }
        }
        // Set again at the end so the scroll reset and resize run once more after the last item
        // exists.
        hasChanged = true;
    }

    public void OnUIResized()
    {
    }

    void LateUpdate()
    {
        if (hasChanged)
        {
            // The flag is cleared first, so one change causes one reset; the list then resizes in
            // its own LateUpdate.
            hasChanged = false;
            dragPanel.ResetPosition();
            skillList.OnUIResized();
        }
    }
}
