/*
 * Shows the skill-training screen. It orders the skill bars by whether the human player is a
 * pitcher, lets a banner click spend energy to train a skill group, and shows the item slots with
 * the counts owned. Training checks the energy cost against the player's energy first, offering
 * the item store when it falls short. Applying an item records the team tier first, so that after
 * the item animation a prevent-demotion effect can open the promotion screen if the tier changed.
 */
using System;
using ObjectPersistence;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skills : ScreenBase
{
	[SerializeField] private SkillBar[]  	m_skillBars;
	[SerializeField] private UITablePositioned skillTable;
	
	private DataManager m_dataManager;
	
	private SkillBar m_clickedSkillBar;

	[SerializeField]
	private ItemSlot[] itemSlots = new ItemSlot[3];

	Item usedItem;
	Tier tierBeforeItemUsed;

    /// <summary>
    /// Screen height in dips below which the skill rows are shrunk.
    /// </summary>
    private const float MinHeightThreshold = 500f;

    
	protected override void OnShow()
	{
		m_dataManager = (DataManager)FindObjectOfType(typeof(DataManager));

        CurrencyBar.Show();
		Background.Show(Background.Opacity.Dim);
		NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null, null, null);
        NewsFeedPanel.Hide();
		
		InitializeSkillBars();
		UpdateItems();
    }

    /// <summary>
    /// Pitchers see Pitching first and everyone else sees Batting first. The loop indexes
    /// skillOrder by bar, so there can be at most four bars.
    /// </summary>
    private void InitializeSkillBars()
    {
        var skillOrder = new SkillGroupType[] {
            SkillGroupType.Pitching,
            SkillGroupType.Fielding,
            SkillGroupType.Batting,
            SkillGroupType.Running
        };
        
        if (CYVERAGameState.Instance.HumanPlayer.RoleGroup != PlayerRoleGroup.Pitcher)
        {
            skillOrder = new SkillGroupType[] {
                SkillGroupType.Batting,
                SkillGroupType.Running, 
                SkillGroupType.Fielding,
                SkillGroupType.Pitching
            };
        }

        var mode = SkillBar.eBarMode.Train;

        for (int i = 0; i < m_skillBars.Length; ++i)
		{            
            m_skillBars[i].DataManager = m_dataManager;
            m_skillBars[i].SetSkillGroup(skillOrder[i]);
            m_skillBars[i].SetBarMode(mode);
        }

        StartCoroutine(RepositionTable());
    }

    /// <summary>
    /// One frame is skipped so the bars exist before scaling. On short screens the rows are scaled
    /// to 92%, and another frame passes before the table repositions with the new sizes.
    /// </summary>
    private IEnumerator RepositionTable()
    {
        yield return null;
        
        // Make everything a little smaller if the screen is too short
        if (ScreenManager.ScreenDipHeight < MinHeightThreshold)
        {
            foreach (Transform child in skillTable.children)
            {
                child.localScale = new Vector3(0.92f, 0.92f, 1);
            }
            yield return null;
        }

        // Re-position our skill bars vertically
        skillTable.Reposition(); 
    }

	private void OnBannerClicked(GameObject go)
	{
		// The banner sits two levels below its SkillBar in the hierarchy.
		m_clickedSkillBar = go.transform.parent.parent.gameObject.GetComponent<SkillBar>();
    
		if (m_clickedSkillBar.BarMode == SkillBar.eBarMode.Train)
		{			
			// The cost is the stored fraction times MaxEnergy, rounded up, then made positive. For
			// example, a product of -12.3 rounds up to -12 and is taken as 12.
			int numEnergyRequired = Mathf.Abs( Mathf.CeilToInt(DataManager.Instance.TrainingStore.GetEnergy(m_clickedSkillBar.SkillGroup.GroupType) * Constants.MaxEnergy) );

            if( numEnergyRequired > CYVERAGameState.Instance.HumanPlayer.EnergyUncapped )
            {
                ModalPopup popup = PopupFactory.CreateModalPopup("Not enough energy to train!\n\nWould you like to visit the item store?", "NOT ENOUGH ENERGY", PopupFactory.DefaultSize, PopupButtons.YesNo);
                StartCoroutine(popup.GetResult(result =>
                {
                    popup.Close();
                    if(result == PopupResult.Yes)
                    {
                        ScreenManager.ShowScreen("Items", new object[] { (int)ItemContainer.ItemState.Default });
                    }
                }));

                return;
            }

			// The level is captured before training so the logged event records the value the
			// skill trained from.
			float beforeValue = m_clickedSkillBar.SkillGroup.ToLevelFloat();

			m_clickedSkillBar.SkillGroup.IncreaseViaTraining(m_dataManager);
			CYVERAGameState.Instance.OnTrain(m_clickedSkillBar.SkillGroup.GroupType);
			ScreenManager.Instance.BlockInput = true;

            m_clickedSkillBar.UpdateValues();
			
			Dictionary<string, string> eventParameters = new Dictionary<string, string>
            {
                { FlurryEvents.Player_Training_Skill_Value, beforeValue.ToString("n1") }
            };

			FlurryEvents.LogEvent(FlurryEvents.Player_Trained + "_" + m_clickedSkillBar.SkillGroup.GroupType, eventParameters);
		}
	}
	
	private void OnBackClicked()
	{
		ScreenManager.ShowScreen("MainMenu", new object[0]);
	}
	
	private void OnUpgradesClicked()
	{
		ScreenManager.ShowScreen("Facilities", new object[0]);
	}
	
	void OnSkillBarAnimationCompleted()
	{
		// Runs after the bar animation, saving both the game state and the player store to disk.
		CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
		m_dataManager.PlayerDataStore.SaveToFile(m_dataManager.playerXmlFile, m_dataManager.playerStatFile, true);
	}

	void UpdateItems()
	{
		foreach (var item in itemSlots)
		{
			Item itemForSlot = CYVERAGameState.Instance.GetItemInSlot(item.Index);
			// A slot with no item is shown with an amount of zero.
			int amount = 0;
			if(itemForSlot != null)
			{
				amount = CYVERAGameState.Instance.GetNumItemsOwned(itemForSlot.Id);
			}
			item.SetInfo(itemForSlot, amount);
		}
	}

	void OnItemSlotClicked(GameObject source)
	{
		ItemSlot slot = NGUITools.FindInParents<ItemSlot>(source);
		ScreenManager.ShowScreen("Items", new object[1]{slot.Index});
	}

	void OnItemSlotApplyClicked(GameObject source)
	{
		ItemSlot slot = NGUITools.FindInParents<ItemSlot>(source);
		usedItem = CYVERAGameState.Instance.GetItemInSlot(slot.Index);
		// Captured before use so UseItemAnimComplete can tell whether the item changed the tier.
		tierBeforeItemUsed = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		UseItemUI.Use(usedItem, UseItemAnimComplete);
	}

	void UseItemAnimComplete()
	{
		// Only the first prevent-demotion effect is checked; the promotion screen opens only when
		// the team tier differs from the tier recorded before use.
		foreach (IEffect effect in usedItem.Effects)
		{
			if (effect.EffectType == EffectType.PreventDemotionEffect)
			{
				if (tierBeforeItemUsed != CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
				{
					ScreenManager.ShowScreen("Promotion", new object[] { CYVERAGameState.Instance.HumanPlayer.Team.TeamTier, (int)ItemContainer.ItemState.Default, "MainMenu" });
				}
				break;
			}
		}
		
	}

	void OnRefresh()
	{
		UpdateItems();
	}
}
