/*
 * Drives the training tab. UpdateInfo starts PopulateCoroutine, which shows either a notice that
 * the player has already trained today or the first training page filled with every option. When
 * an item is clicked, its choice is recorded in the game state's Training data and applied to the
 * human player through the TrainingStore. Any skill changes go to PostEvent, and the PostEvent
 * screen is opened. Pages are targeted by Page_NN names, and page 0 is the one shown here.
 */
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;
using UnityEngine;


public class PITrainingTab : MonoBehaviour
{
    private static readonly string PageNameFormat = "Page_{0:D2}";
    private DataManager dataManager;
    private TransitionTargets transition;
    private int curPage;

    [SerializeField]
    private PITrainingPage[] trainingPages;
    [SerializeField]
    private GameObject noTrainingPage;
    [SerializeField]
    private UILabel noTrainingLabel;
    
    
    void Start()
    {
        dataManager = FindObjectOfType(typeof(DataManager)) as DataManager;
        transition = GetComponent<TransitionTargets>();
        transition.ForceToTarget(string.Format(PageNameFormat, curPage));
    }

    public void UpdateInfo()
    {
        StartCoroutine(PopulateCoroutine());
    }

    public IEnumerator PopulateCoroutine()
    {
        // Start is called again so dataManager and transition are set even if this runs before
        // Unity's Start.
        Start();
        SkillGroupType[] skillGroups = new SkillGroupType[]
        {
            SkillGroupType.None,
            SkillGroupType.Batting,
            SkillGroupType.Pitching,
            SkillGroupType.Fielding,
            SkillGroupType.Running,
            SkillGroupType.Catching
        };

        curPage = 0;

        // Trained today means the last training date is not earlier than the current date.
        bool trainedToday = (!CYVERAGameState.Instance.Training.LastTrainingDate.LessThan(CYVERAGameState.Instance.CurrentDate));
        if (trainedToday)
        {
            transition.ForceToTarget(string.Format(PageNameFormat, 0));
            // The loop length comes from skillGroups, so trainingPages needs at least six entries.
            for (int i = 0; i < skillGroups.Length; ++i)
            {
                trainingPages[i].gameObject.SetActive(false);
            }

            noTrainingPage.SetActive(true);

            var lastTraining = CYVERAGameState.Instance.Training.MostRecentTraining;
            var noTrainingText = "ALREADY TRAINED\n\n";
            if (lastTraining == TrainingType.Rest)
            {
                // The bracketed hex value is an NGUI colour tag that applies to the text after it.
                noTrainingText = noTrainingText + "[666666]Rested today. Come back again tomorrow!";
            }
            else
            {
                noTrainingText = noTrainingText + "[666666]Trained " + lastTraining.ToString() + " today. Come back again tomorrow!";
            }
            noTrainingLabel.text = noTrainingText;
        }
        else
        {
            transition.ForceToTarget(string.Format(PageNameFormat, 0));
            noTrainingPage.SetActive(false);
            trainingPages[0].gameObject.SetActive(true);
            // Yielding the returned Coroutine keeps this coroutine waiting until the page has
            // built all its items.
            yield return trainingPages[0].PopulateForSkillGroup(SkillGroupType.None);
        }
    }

    public void OnSwipe(UIDraggablePanelWithSwipes.SwipeDirection direction)
    {
    }

    public void OnUIResized()
    {
        foreach (PITrainingPage page in trainingPages){
            page.OnUIResized();	
        }
    }

    private void OnTrainingItemClicked(GameObject trainingItemGo)
    {
        PITrainingItem trainingItem = trainingItemGo.GetComponent<PITrainingItem>();
        IPlayer player = CYVERAGameState.Instance.HumanPlayer;
        Skill[] skillChanges = null;

        // The choice is stored before training is applied; the item's consecutiveDays already
        // counts this day and becomes the new streak length.
        CYVERAGameState.Instance.Training.MostRecentTraining = trainingItem.trainingType;
        CYVERAGameState.Instance.Training.MostRecentSkillGroupTrained = trainingItem.skillGroup;
        CYVERAGameState.Instance.Training.ConsecutiveTrainingDays = trainingItem.consecutiveDays;
        // Each training type calls its matching TrainingStore method; any other type leaves
        // skillChanges null.
        switch (trainingItem.trainingType)
        {
            case TrainingType.PlayerRoleGroup:
                skillChanges = dataManager.TrainingStore.Train(player, trainingItem.playerRoleGroup);
                break;
            case TrainingType.Super:
                skillChanges = dataManager.TrainingStore.Super(player);
                break;
            case TrainingType.SkillGroup:
                skillChanges = dataManager.TrainingStore.Train(player, trainingItem.skillGroup);
                break;
            case TrainingType.Skill:
                skillChanges = dataManager.TrainingStore.Train(player, trainingItem.skill.Type);
                break;
            case TrainingType.Rest:
                skillChanges = dataManager.TrainingStore.Rest(player);
                break;
            default:
                break;
        }

        // With no skill changes PostEvent gets no training data, but the PostEvent screen is still
        // shown.
        if (skillChanges != null)
        {
            PostEvent.PrepareForTraining(skillChanges);
        }

        ScreenManager.ShowScreen("PostEvent", new object[0]);
    }
}
