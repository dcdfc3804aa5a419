/*
 * Runs the match's three-button bar: effort, use item and sim speed, at the positions given by
 * eButtonIdx. Effort and sim speed each cycle through three levels, shown by colouring their arrow
 * icons. Each reports its button to m_target by SendMessage under a configured method name.
 * Use-item pauses a running simulation before it reports. An activated item shows a fill that
 * drains with each recorded out. OnUIResized only sets a flag, so the button layout is rebuilt
 * once on the next Update.
 */
using UnityEngine;

public class MatchButtonBar : MonoBehaviour
{
	
	public static readonly float Height = 44f;
	
	[SerializeField] private GameObject m_target = null;
	/// <summary>
	/// Method names called on m_target. Thanks to DontRequireReceiver, a missing receiver is
	/// ignored.
	/// </summary>
	[SerializeField] private string m_onEffortClicked;
	[SerializeField] private string m_onUseItemClicked;
	[SerializeField] private string m_onSimSpeedClicked;
	/// <summary>
	/// Outs an item indicator lasts. For example, 3 drains the fill 1, 0.67, 0.33, then hides it.
	/// </summary>
	[SerializeField] private float m_itemActivatedForNumOuts = 0f;	
	
	[SerializeField] private UIFilledSprite m_itemActivatedFill = null;
    [SerializeField] private GameObject m_buttonContainer = null;
	[SerializeField] private BoxButton[] m_buttons;

    [SerializeField] private Color m_effortIconActiveColor = new Color(0.96f, 0.80f, 0.20f);
    [SerializeField] private Color m_SimSpeedIconActiveColor = new Color(0.09f, 0.71f, 0.26f);
    [SerializeField] private Color m_iconDefaultColor = new Color(0.41f, 0.64f, 0.89f);

	/// <summary>
	/// Levels 0 to 2 for effort and sim speed.
	/// </summary>
	private int m_currentEffort = 1;
	private int m_currentSimSpeed = 0;
	
	private bool m_itemActivated = false;
	private float m_itemActivatedOutCounter = 0f;
	
	private MatchSimulation m_userSim = null;
	
	bool m_resizeButtons = false;

    public int SimSpeedIndex { get { return m_currentSimSpeed; } }
    public int EffortIndex { get { return m_currentEffort; } }
    public MatchSimulation MatchSimulation { set { m_userSim = value; } }
	public bool IsItemActivated { get { return m_itemActivated; } }
	
	void Awake()
	{
	}
	
	void Update()
	{
		if(m_resizeButtons)
		{
			m_resizeButtons = false;
			Vector2 buttonSize = m_buttons[ 0 ].GetComponent< ButtonWrapper >().Size;
			// Each button is a third of the screen width, rounded up and then made even. A width
			// of 999 gives 333, which is odd and becomes 334.
			buttonSize.x = Mathf.Ceil(ScreenManager.ScreenDipWidth / 3f);
            if ((int)buttonSize.x % 2 != 0)
            {
                buttonSize.x = buttonSize.x + 1;
            }
		
			foreach(BoxButton button in m_buttons)
			{
				button.GetComponent< ButtonWrapper >().Size = buttonSize;
			}
			
			UIGrid grid = m_buttonContainer.GetComponent< UIGrid >();
			grid.cellWidth = buttonSize.x;
			grid.Reposition();
			
			Vector3 pos = m_buttonContainer.transform.localPosition;
			// Places the first cell's centre half a button in from the left screen edge.
			pos.x = -ScreenManager.ScreenDipWidth/2f + buttonSize.x/2;
			m_buttonContainer.transform.localPosition = pos;
		}
	}
	
	public void Reset( bool userBenched )
	{
        // Stored indices are decreased by one, and the click handlers then advance them by one.
        // This refreshes the icons and sends the messages. A stored 1 ends as 1, and a stored 3
        // wraps to 0.
        m_currentSimSpeed = ObjectPersistence.CYVERAGameState.Instance.MatchSpeedIndex-1;
        m_currentEffort = ObjectPersistence.CYVERAGameState.Instance.MatchEffortIndex-1;

        OnSimSpeedClicked();
        OnEffortClicked();

		//if the user is benched then we disable all but the Fast Forward button
		if( userBenched )
		{
            ClearEffortIconColors();
			SetButtonState( m_buttons[ (int) eButtonIdx.Effort ], BoxButton.eButtonState.Disabled );
			SetButtonState( m_buttons[ (int) eButtonIdx.UseItem ], BoxButton.eButtonState.Disabled );
			SetButtonState( m_buttons[ (int) eButtonIdx.SimSpeed ], BoxButton.eButtonState.Enabled );
		}
		else
		{
			foreach( BoxButton button in m_buttons )
			{
				SetButtonState( button, BoxButton.eButtonState.Enabled );
			}
		}
		
		m_itemActivatedFill.gameObject.SetActive( false );
	}
	
	public void OnUIResized()
	{
		m_resizeButtons = true;
	}
	
	public void ItemActivated()
	{
		m_itemActivated = true;
		// Each activation restarts the count at full.
		m_itemActivatedOutCounter = m_itemActivatedForNumOuts;
		m_itemActivatedFill.gameObject.SetActive( true );
		m_itemActivatedFill.fillAmount = 1;
	}
	
	public void OutRecorded()
	{
		// The counter drops on every out, even with no item active, but only an active item
		// updates or hides the fill.
		m_itemActivatedOutCounter -= 1;
		if( m_itemActivated )
		{
			m_itemActivatedFill.fillAmount = m_itemActivatedOutCounter / m_itemActivatedForNumOuts;
			if( m_itemActivatedOutCounter <= 0 )
			{
				m_itemActivated = false;
				m_itemActivatedFill.gameObject.SetActive( false );
			}
		}
	}
	
	public void MatchComplete()
	{
        //very basic turn off everything weve got now. 
        SetButtonState(m_buttons[0], BoxButton.eButtonState.Disabled);
        SetButtonState(m_buttons[2], BoxButton.eButtonState.Disabled);
		SetButtonState( m_buttons[ 1 ], BoxButton.eButtonState.Disabled );
		
		m_itemActivatedFill.gameObject.SetActive( false );
		m_itemActivated = false;
	}
	
	public void UnlockPurchased()
	{
		m_itemActivated = false;
		m_itemActivatedFill.gameObject.SetActive( false );
	}
	
	public void UnlockCancelled()
	{
		// Resumes only if a simulation is underway.
		if( m_userSim.Simulating )
		{
			m_userSim.ResumeSimulation(); 
		}
	}

	private void SetButtonState( BoxButton button, BoxButton.eButtonState state )
	{
		float newAlpha = 1.0f;
		if( state == BoxButton.eButtonState.Disabled )
		{
			// Disabled buttons dim their icons to 10% alpha.
			newAlpha = 0.1f;			
		}
		else
		{
			newAlpha = 1.0f;
		}
        
        UISprite icon;
		// Effort and sim speed each have children "Arrow1" to "Arrow3", and use-item has
		// "BallIcon". Any other button only gets SetState.
		if( button == m_buttons[ (int) eButtonIdx.Effort ] )
        {
            for (int i = 0; i < 3; ++i)
            {
                icon = button.gameObject.transform.FindChild("Arrow" + (i + 1).ToString()).GetComponent<UISprite>();
                icon.alpha = newAlpha;
            }
        }
		else if( button == m_buttons[ (int) eButtonIdx.SimSpeed ] )
        {
            for (int i = 0; i < 3; ++i)
            {
                icon = button.gameObject.transform.FindChild("Arrow" + (i + 1).ToString()).GetComponent<UISprite>();
                icon.alpha = newAlpha;
            }
        }
        else if (button == m_buttons[(int)eButtonIdx.UseItem])
        {
            icon = button.gameObject.transform.FindChild("BallIcon").GetComponent<UISprite>();
            icon.alpha = newAlpha;
        }

		button.SetState( state );
	}
    
    private void ClearEffortIconColors()
    {
        for (int i = 0; i < 3; ++i)
        {
            UISprite icon = m_buttons[(int)eButtonIdx.Effort].gameObject.transform.FindChild("Arrow" + (i + 1).ToString()).GetComponent<UISprite>();
            icon.color = m_iconDefaultColor;
        }
    }
	
	private void OnEffortClicked()
	{
		// Cycles 0, 1, 2, 0. Arrows with an index at or below the level are coloured, so level 1
		// lights two arrows.
		m_currentEffort = ( m_currentEffort == 2 ? 0 : m_currentEffort + 1 );
        
        for( int i = 0; i < 3; ++i)
        {
            UISprite icon = m_buttons[ (int) eButtonIdx.Effort ].gameObject.transform.FindChild( "Arrow" + (i + 1).ToString() ).GetComponent< UISprite >();
            if( i <= m_currentEffort )
            {
                icon.color = m_effortIconActiveColor;
            }
            else
            {
                icon.color = m_iconDefaultColor;
            }
        }
		

		
		m_target.SendMessage( m_onEffortClicked, m_buttons[ (int) eButtonIdx.Effort ].gameObject, SendMessageOptions.DontRequireReceiver );
	}
	
	private void OnUseItemClicked()
	{
		bool userSimPaused = false;
		if( m_userSim != null )
		{
			if( m_userSim.Simulating )
			{
				// If the sim is underway but already paused, nothing is sent and the click is
				// ignored. With no sim, or none underway, the message goes out without pausing.
				userSimPaused = !m_userSim.IsSimRunning; 
				if( !userSimPaused )
				{
					m_userSim.PauseSimulation();
				}
			}
		}
		
		if( !userSimPaused )
		{
			// Sends the bar itself, while the other two handlers send the button's GameObject.
			m_target.SendMessage( m_onUseItemClicked , this, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	private void OnSimSpeedClicked()
	{
		// Cycles the same way as effort, using the sim speed's colour.
		m_currentSimSpeed = ( m_currentSimSpeed == 2 ? 0 : m_currentSimSpeed + 1 );
		
        for( int i = 0; i < 3; ++i)
        {
            UISprite icon = m_buttons[ (int) eButtonIdx.SimSpeed ].gameObject.transform.FindChild( "Arrow" + (i + 1).ToString() ).GetComponent< UISprite >();
            if( i <= m_currentSimSpeed )
            {
                icon.color = m_SimSpeedIconActiveColor;
            }
            else
            {
                icon.color = m_iconDefaultColor;
            }
        }

        m_target.SendMessage(m_onSimSpeedClicked, m_buttons[(int)eButtonIdx.SimSpeed].gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Values match positions in m_buttons.
	/// </summary>
	private enum eButtonIdx
	{
		Effort = 0,
		UseItem,
		SimSpeed,
	};
}
