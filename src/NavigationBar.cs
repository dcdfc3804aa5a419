/*
 * Overlay screen holding a fixed set of BoxButtons along the bottom, each configured from a
 * NavBarButtonData entry, where a null entry hides that slot. Static helpers show or hide it
 * through ScreenManager and reach the loaded instance to configure buttons or fetch one.
 * SetupNavBar fills in each button's icon, text, state and attract animation, then flags a resize.
 * OnUpdate performs that resize on a later frame by splitting the screen width into equal, even
 * cell widths. Clicks come back through OnButtonClicked, which settles focus and forwards the
 * click to the target with SendMessage.
 */
using UnityEngine;

public class NavigationBar : ScreenBase
{
	public class NavBarButtonData
	{
		public GameObject			m_target;
		public string				m_functionName;
		public string				m_text;
		public string				m_spriteName;
		public bool					m_focusOnClicked;
		public BoxButton.eButtonState	m_state;
        /// <summary>
        /// When true, the button's BoxButtonAttract is activated in SetupNavBar.
        /// </summary>
        public bool m_isAnimated;
		
		public NavBarButtonData(GameObject target, string functionName, string text, string spriteName, bool focusOnClicked = false, BoxButton.eButtonState state = BoxButton.eButtonState.Enabled, bool isAnimated = false)
		{
			m_target = target;
			m_functionName = functionName;
			m_text = text;
			m_spriteName = spriteName;
			m_focusOnClicked = focusOnClicked;
			m_state = state;
            m_isAnimated = isAnimated;
		}
	}
	
	[SerializeField] GameObject		m_navBarButtonContainer;
	[SerializeField] BoxButton[]	m_navBarButtons;
	NavBarButtonData[]				m_navBarButtonData;
	[SerializeField] NewsFeedPanel	newsFeedPanel;
	/// <summary>
	/// Set by SetupNavBar and OnUIResized, and cleared when OnUpdate lays out the buttons.
	/// </summary>
	bool							m_resizeButtons;
	/// <summary>
	/// Counts only the non-null entries. A value of 3 switches the layout to thirds.
	/// </summary>
	int 							m_numButtons;
	/// <summary>
	/// Label positions saved when a button's icon is hidden, so they can be restored when an icon
	/// returns. Allocated on first need.
	/// </summary>
	Vector3[]						m_labelPositions;

	//NavBar methods
	public static float				Height = 79;
	public static float             HeightWithoutNewsFeed = 50;
	
	public static void Show(params object[] args)
	{
		ScreenManager.ShowOverlay("NavigationBar", args);
	}

	public static void Hide()
	{
		ScreenManager.HideOverlay("NavigationBar");
	}
	
	public static void Setup(params NavBarButtonData[] buttonData)
	{
		(ScreenManager.GetLoadedScreen("NavigationBar") as NavigationBar).SetupNavBar(buttonData);
	}
	
	public static NavBarButtonData GetBackButton( GameObject target, string functionName )
	{

		// A "BACK" button with the "Back" sprite that does not keep focus.
		return new NavBarButtonData( target, functionName, "BACK", "Back", false );
	}
	
	public static BoxButton GetNavButton(int index)
	{
		return (ScreenManager.GetLoadedScreen("NavigationBar") as NavigationBar).GetButton(index);
	}

	protected override void OnShow(params object[] args)
	{
		// The first four arguments are always cast to button data. The news feed is shown only
		// when the argument count equals the number of buttons.
		if(args.Length < m_navBarButtons.Length)
		{
			Debug.LogError("Must supply " + m_navBarButtons.Length + " buttons. Empty slots should be null.");
		}
		
		SetupNavBar((NavBarButtonData)args[0], (NavBarButtonData)args[1], (NavBarButtonData)args[2], (NavBarButtonData)args[3]);
		
		if(args.Length == m_navBarButtons.Length)
		{
			NewsFeedPanel.Show();
		}
		else
		{
			NewsFeedPanel.Hide();
		}
	}

	public override void OnUpdate() 
	{
		if(m_resizeButtons)
		{
			m_resizeButtons = false;
			Vector2 size = m_navBarButtons[0].GetComponent<ButtonWrapper>().Size;
			// Exactly 3 visible buttons get a third of the width, otherwise a quarter. For
			// example, 1136/3 rounds up to 379, which is odd and becomes 380.
			if(m_numButtons == 3)
			{
				size.x = Mathf.Ceil(ScreenManager.ScreenDipWidth/3);
			}
			else
			{
				size.x = Mathf.Ceil(ScreenManager.ScreenDipWidth/4);  
			}
 
			//don't allow odd numbers
			if((int)size.x % 2 != 0)
            {
				size.x += 1;
            }
			
			foreach(BoxButton b in m_navBarButtons)
			{
				b.GetComponent<ButtonWrapper>().Size = size;
			}
			UIGrid grid = m_navBarButtonContainer.GetComponent<UIGrid>();
			grid.cellWidth = size.x;
			// With 3 buttons the grid skips inactive slots so the three fill the width. Otherwise
			// hidden slots keep their cells.
			grid.hideInactive = (m_numButtons == 3);
			grid.Reposition();
			
			Vector3 pos = m_navBarButtonContainer.transform.localPosition;
			// Shifts the container so the first cell's center sits half a cell in from the left
			// screen edge.
			pos.x = -ScreenManager.ScreenDipWidth/2 + size.x/2;
			m_navBarButtonContainer.transform.localPosition = pos;
		}
	}

	public override void OnUIResized()
	{
		m_resizeButtons = true;
	}

	public void SetupNavBar(params NavBarButtonData[] buttonData)
	{
		if(buttonData.Length != m_navBarButtons.Length)
		{
			Debug.LogError("Must supply " + m_navBarButtons.Length + " buttons. Empty slots should be null.");
		}

		m_navBarButtonData = buttonData;
		m_numButtons = buttonData.Length;
		
		for(int i = m_navBarButtons.Length - 1; i >= 0; --i)
		{
			// Each null entry reduces the visible count and hides its button.
			if(buttonData[i] == null)
			{
				m_numButtons--;
				m_navBarButtons[i].gameObject.SetActive(false);
			}
			else
			{
				
				m_navBarButtons[i].gameObject.SetActive(true);
				UISprite icon = m_navBarButtons[i].transform.FindChild("Icon").gameObject.GetComponent<UISprite>();
				if(!string.IsNullOrEmpty(buttonData[i].m_spriteName))
				{
					// When an icon returns to a button whose label was centred, the saved label
					// position is restored.
					if(!icon.gameObject.activeSelf && m_labelPositions != null)
					{
						UILabel label = m_navBarButtons[i].gameObject.GetComponentInChildren<UILabel>();
						label.transform.localPosition = m_labelPositions[i];
					}
					icon.gameObject.SetActive(true);
					icon.spriteName = buttonData[i].m_spriteName;
					icon.MakePixelPerfect(); 
				}
				else
				{
					UILabel label = m_navBarButtons[i].gameObject.GetComponentInChildren<UILabel>();
					if(icon.gameObject.activeSelf)
					{
						// Saves the label position before centering it, but only if the icon was
						// visible.
						if(m_labelPositions == null)
						{
							m_labelPositions = new Vector3[m_navBarButtons.Length];
						}
						m_labelPositions[i] = label.transform.localPosition;
					}
					icon.gameObject.SetActive(false);
					label.transform.localPosition = new Vector3(0, 0, label.transform.localPosition.z);
				}
				m_navBarButtons[i].GetComponent<ButtonWrapper>().Text = buttonData[i].m_text.ToUpper();
				
				m_navBarButtons[i].SetState(BoxButton.eButtonState.Enabled);
				m_navBarButtons[i].IsFocusOnClicked = buttonData[i].m_focusOnClicked;
				m_navBarButtons[i].SetState(buttonData[i].m_state);

                //setup animation on button
                BoxButtonAttract attract = m_navBarButtons[ i ].GetComponent<BoxButtonAttract>();
                // Buttons without a BoxButtonAttract skip animation setup. This is the last step,
                // so continue skips nothing else.
                if( attract == null )
                {
                    continue;
                }

                if( buttonData[ i ].m_isAnimated )
                {
                    attract.Activate();
                }
                else
                {
                    attract.Deactivate();
                }
			}
		}
		
		m_resizeButtons = true;
	}
	
	public BoxButton GetButton(int index)
	{
		// Only the upper bound is checked here.
		if(index >= m_navBarButtons.Length)
		{
			Debug.LogError("invalid index");
			return null;
		}
		
		return m_navBarButtons[index];
	}

	void OnButtonClicked(GameObject buttonGO)
	{
		BoxButton b = buttonGO.GetComponent<BoxButton>();
		
		// Stays 0 if the clicked button is not found in the array.
		int index = 0;
		for(int i = 0; i < m_navBarButtons.Length; ++i)
		{
			if(m_navBarButtons[i] == b)
			{
				index = i;
				break;
			} 	
		}

		//do we need to give focus/un focus any one else
		if(b.IsFocusOnClicked)
		{
			foreach(BoxButton c in m_navBarButtons)
			{
				if(c != b && c.IsFocusOnClicked)
				{
					c.SetState(BoxButton.eButtonState.Enabled);
				}
			}
		}

		// The click is forwarded only when a target and a function name are both set. A target
		// without that method is ignored.
		if(m_navBarButtonData[index].m_target != null && !string.IsNullOrEmpty(m_navBarButtonData[index].m_functionName))
		{
			m_navBarButtonData[index].m_target.SendMessage(m_navBarButtonData[index].m_functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
