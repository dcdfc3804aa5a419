/*
 * Runs the credits screen, which rolls credit groups one after another and loops.
 * TransitionInComplete clears the panel and builds its children in a fixed order: the legal text,
 * the title, then one hidden group per credits database entry, and starts the first. OnUpdate
 * starts the next child once the previous one's bottom edge passes -100; after the last one has
 * started it counts m_creditLoopBuffer seconds and rebuilds everything through
 * TransitionInComplete again. Leaving the screen stops rolling and hides the groups, and the back
 * button opens the Options screen.
 */
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// This class is the "controller" class for the credits screen.  It animates the names 
/// in to tell everyone who made the awesome game.
/// </summary>
public class Credits : ScreenBase
{
	#region Private SerializeFields
	
	[SerializeField] private GameObject		m_CreditsPanel;
	[SerializeField] private GameObject		m_CreditsGroupPrefab;
	[SerializeField] private GameObject		m_LegalesePrefab;
	
	/// <summary>
	/// Seconds to wait after the last group starts before the whole sequence restarts.
	/// </summary>
	[SerializeField] private float 			m_creditLoopBuffer = 15.0f;
	#endregion
	
	#region Private Variables	
	private bool			m_rolling;
	/// <summary>
	/// Child index of the next group to start; children are started strictly in panel order.
	/// </summary>
	private int				m_nextCreditToRoll;
	/// <summary>
	/// Number of children built, 2 plus the number of database groups; 3 database groups give 5.
	/// </summary>
	private int				m_creditsGroupsCount;
	private float			m_endCreditTimer;
	private CreditsDB		m_creditsDB;
		
	#endregion
	
	#region Public Overridden Methods
	// Use this for initialization
	public override void OnStart()
	{
		m_nextCreditToRoll = 0;
		m_creditsGroupsCount = 0;
		m_creditsDB = DataManager.CreditsDb;
		// Walks the children from the last index down, so removing one does not shift the indices
		// still to be visited.
		for (int i = (m_CreditsPanel.transform.childCount) - 1; i >= 0; i--)
		{
			NGUITools.Destroy(m_CreditsPanel.transform.GetChild(i).gameObject);
		}
	}
	
	protected override void OnShow()
	{        
		OnShow(0);
	}

	protected override void OnShow(params object[] args)
	{        
		Background.Show(Background.Opacity.Dark);
		CurrencyBar.Hide();
		NavigationBar.Show(NavigationBar.GetBackButton(gameObject, "OnBackClicked"), null, null, null, false);
	}
	
	public override void TransitionInComplete()
	{
		// Clears the counters and the end timer so the method can be called again from OnUpdate to
		// loop the credits.
		m_nextCreditToRoll = 0;
		m_creditsGroupsCount = 0;
		m_endCreditTimer = 0;
		for (int i = (m_CreditsPanel.transform.childCount) - 1; i >= 0; i--)
		{
			NGUITools.Destroy(m_CreditsPanel.transform.GetChild(i).gameObject);
		}
		
		//LEGAL
		GameObject legal = NGUITools.AddChild(m_CreditsPanel, m_LegalesePrefab);
		// The legal group is child 0, followed by the title at 1 and the database groups from 2
		// on.
		legal.transform.localScale = Vector3.one;
		legal.name = "CreditsGroup";
		legal.GetComponent<CreditsGroup>().m_GroupLabel.text = m_creditsDB.m_creditsData.Legal;
		m_creditsGroupsCount++;		
		//TITLE
		GameObject credit = NGUITools.AddChild(m_CreditsPanel, m_CreditsGroupPrefab);
		credit.transform.localScale = Vector3.one;
		// The title group has an empty heading and one name line holding the title text.
		credit.GetComponent<CreditsGroup>().m_GroupLabel.text = string.Empty;
		credit.GetComponent<CreditsGroup>().AddName(m_creditsDB.m_creditsData.Title);
		m_creditsGroupsCount++;
		
		foreach(CreditsDataCreditsGroup creditsGroup in m_creditsDB.m_creditsData.CreditsDataCreditsGroups)
		{
			credit = NGUITools.AddChild(m_CreditsPanel, m_CreditsGroupPrefab);
			credit.transform.localScale = Vector3.one;
			credit.GetComponent<CreditsGroup>().m_GroupLabel.text = creditsGroup.GroupName;
			
			foreach(string name in creditsGroup.DeveloperNames)
			{
				credit.GetComponent<CreditsGroup>().AddName(name);	
			}
			// Database groups start hidden; only the legal group is started here, the rest by
			// OnUpdate.
			credit.SetActive(false);
			m_creditsGroupsCount++;
		}				
		
		// The legal group starts at once and the index moves to 1, so OnUpdate next waits on child
		// 0's bottom edge.
		m_nextCreditToRoll = 0;
		m_CreditsPanel.transform.GetChild(m_nextCreditToRoll).GetComponent<CreditsGroup>().StartRolling();
		m_nextCreditToRoll++;
		m_rolling = true;
	}
	
	public override void TransitionOutComplete()
	{
		base.TransitionOutComplete();
		m_rolling = false;
		
		foreach(Transform child in m_CreditsPanel.transform)
		{
			child.gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region Public Methods
	// Update is called once per frame
	public override void OnUpdate()
	{       		 	
		// With 5 children, groups 1 to 4 start one by one; once the index reaches 5 the else
		// branch counts time toward the restart.
		if(m_rolling && m_nextCreditToRoll < m_creditsGroupsCount)
		{
			if(m_nextCreditToRoll > 0 && m_CreditsPanel.transform.GetChild(m_nextCreditToRoll - 1).GetComponent<CreditsGroup>().GroupBottomPos > -100f)
			{
				m_CreditsPanel.transform.GetChild(m_nextCreditToRoll).GetComponent<CreditsGroup>().StartRolling();
				m_nextCreditToRoll++;
			}
			else if(m_nextCreditToRoll == 0)
			{
				m_CreditsPanel.transform.GetChild(m_nextCreditToRoll).GetComponent<CreditsGroup>().StartRolling();
				m_nextCreditToRoll++;
			}
		}
		else if(m_nextCreditToRoll >= m_creditsGroupsCount)
		{
			// Rolling stops, and when the timer reaches the buffer TransitionInComplete rebuilds
			// the panel and sets rolling again.
			m_rolling = false;
			m_endCreditTimer += Time.deltaTime;
			if(m_endCreditTimer >= m_creditLoopBuffer)
			{
				TransitionInComplete();
			}
		}
	}
	#endregion
	
	#region Private Methods
	
	// Back button
	private void OnBackClicked()
	{
		// Back returns to the Options screen rather than the main menu.
		ScreenManager.ShowScreen("Options");
	}
	
	#endregion
}
