/*
 * Draws base-running markers for a simulated inning, driven by play-by-play events.
 * ProcessPlayData switches on the event type. It creates markers at home plate (base 0), finds
 * markers by the base they stand on, sets their state and starts run, walk or out animations.
 * m_activePlayerMarkers is the registry every lookup searches. When a run scores, a coroutine
 * shows an "N RUN(S)" label that grows and then shrinks through two tweens chained by method name.
 * ResetTweenedMarkers waits for that label before clearing markers that crossed home. MatchStart,
 * or the MatchScreen setter, must run before events arrive, since several cases read
 * m_matchScreen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DepthChart : MonoBehaviour {

	public static readonly float Height = 155f;
	
	public delegate void ToBaseRun(int baseIndex, MatchPlayerMarker player);
	
	/// <summary>
	/// Indexed by base number, where element 0 is home plate; new markers start at element 0, and
	/// runs and home runs animate to it.
	/// </summary>
	public List<GameObject> m_baseLocators;
	public GameObject m_playerMarkerPrefab;
	public GameObject m_animationPanel;
	public GameObject m_largeTextContainer;
	public GameObject m_largeText;
    [SerializeField] private UIAnchor m_anchor = null;
    public UILabel m_runs;

    /// <summary>
    /// Captured once, so the grow tween is relative to the label's authored size.
    /// </summary>
    private Vector3 m_originalRunTextScale;
    private ScaleToTween m_scaleRunsTextTween = new ScaleToTween();
    private ScaleToTween m_scaleRunsTextTween2 = new ScaleToTween();
    /// <summary>
    /// True while the runs label animates, and cleared only by RunTextTweenComplete. It blocks a
    /// second label animation and holds back ResetTweenedMarkers.
    /// </summary>
    private bool m_animatingRunsText = false;
    /// <summary>
    /// A label authored at scale 1 grows to 1.5625 in x and y, while z is kept.
    /// </summary>
    private float m_runTextTweenScale = 1.5625f;
    [SerializeField] private float m_eventTextTimeMultiplier = 1f;
    
    private MatchScreen m_matchScreen = null;
	
    /// <summary>
    /// Runs shown for the current play. ApplyAllEarnedRuns caps it at 4 and then waits until
    /// something outside sets it back to 0 through RunsDuringPlay.
    /// </summary>
    private int m_runsDuringPlay = 0;
	private List< MatchPlayerMarker > m_activePlayerMarkers = new List< MatchPlayerMarker >();
	private ScaleToTween m_scaleTween = new ScaleToTween();

	private float m_tweenTimeDefault = 0.25f;
	private float m_tweenTime = 0.25f;
	/// <summary>
	/// Part of the large-text tween time, along with the user sim delay.
	/// </summary>
	private float m_simSpeedMultiplier = 0.5f;

    public void Awake()
    {
        m_originalRunTextScale = m_runs.transform.localScale;
    }


	public MatchScreen MatchScreen { set { m_matchScreen = value; } }
	public List< MatchPlayerMarker > ActivePlayerMarkers { get { return m_activePlayerMarkers; } }
	public int RunsDuringPlay { set { m_runsDuringPlay = value; } get { return m_runsDuringPlay; } }
	
	public void MatchStart( MatchScreen matchScreen )
	{
		m_matchScreen = matchScreen;

		m_largeTextContainer.transform.localScale = Vector3.zero;
		m_largeTextContainer.SetActive( false );
		
		Reset();
	}
	
	public void Reset()
	{
        // Moves the anchor down by a third of the screen height, less 6 units.
        m_anchor.pixelOffset = new Vector2(0, -ScreenManager.ScreenDipHeight / 3f + 6f);

		// Completes tweens in flight before their markers are deleted.
		FinishAllTweens();
		
		MatchPlayerMarker marker = null;
		// Four bases, 0 to 3, with 0 as home.
		for( int baseIndex = 0; baseIndex < 4; ++baseIndex )
		{
			marker = GetPlayerOnBase( baseIndex, false );
			if( marker != null )
			{
				marker.Delete( 0 );
			}
		}
		
		// This loop ends only if Delete takes the marker out of this list, as RemoveMarker does.
		// Otherwise index 0 would repeat forever.
		while( m_activePlayerMarkers.Count > 0 )
		{
			m_activePlayerMarkers[ 0 ].Delete( 0 );
		}
		m_activePlayerMarkers.Clear();
		
		// Also deletes marker objects in the scene that the list no longer tracks.
		MatchPlayerMarker[] markers = FindSceneObjectsOfType( typeof( MatchPlayerMarker ) ) as MatchPlayerMarker[];
		if( markers != null && markers.Length > 0 )
		{
			for( int i = 0; i < markers.Length; ++i )
			{
				markers[ i ].Delete( 0 );
			}
		}
	}
	
	public void ProcessPlayData<T>(BasePlayByPlayData<T> playByPlayData)
    {
        ProcessPlayData(playByPlayData, 0);
    }

    public void ProcessPlayData<T>( BasePlayByPlayData<T> playByPlayData, int runsScored  )
	{
        string message = "DepthChart: PBP Type = " + playByPlayData.m_type.ToString();
		switch( playByPlayData.m_type )
		{
			case PlayByPlayType.BaseRun:
				PlayByPlayDataRun run = playByPlayData as PlayByPlayDataRun;
				// The marker is found by its target base, so this case expects a marker whose
				// OnBase already equals that base.
				int runnerBaseIndex = (int) run.m_action.TargetBase.Value;
				MatchPlayerMarker runner = GetPlayerOnBase( runnerBaseIndex, true );
				if( runner == null ) break;
				
				// The tests run in order: an out wins, reaching base 0 safely is a run, and a safe
				// arrival elsewhere is Safe unless the marker is mid-steal, which keeps Steal.
				if( !run.m_action.Runner.Safe )
				{
					runner.MarkerState = MatchPlayerMarkerState.Out;
					message += " (OUT)";
                    runner.AnimateOut();
				}
				else if( runnerBaseIndex == 0 )
				{
					runner.MarkerState = MatchPlayerMarkerState.Run;
					message += " (RUN)";
				}
				else if( runner.MarkerState != MatchPlayerMarkerState.Steal )
				{
					runner.MarkerState = MatchPlayerMarkerState.Safe;
					message += " (SAFE)";
				}
                else
                {
                    message += " (STEAL)";
                }
			break;
			
			case PlayByPlayType.BaseRunAttemptSafeAtHome:
                PlayByPlayDataRunAttemptSafeAtHome safeData = playByPlayData as PlayByPlayDataRunAttemptSafeAtHome;
                MatchPlayerMarker player = GetPlayerOnBase(safeData.m_player.StartingBase, true);
                if( player == null ) break;
                player.MarkerState = MatchPlayerMarkerState.Run;
                // Sends the runner to home plate, locator 0.
                player.AnimateBaseRun( m_baseLocators[ 0 ], m_baseLocators, false, m_matchScreen.MatchSimulation.Match.FieldersChoice );
			break;
			
			case PlayByPlayType.BaseRunSafeAtHome:
				MatchPlayerMarker marker = GetPlayerOnBase( 0, true );
				if( marker != null ) marker.MarkerState = MatchPlayerMarkerState.Run;
			break;
			
			case PlayByPlayType.RunScored:
				MatchPlayerMarker scorer = GetPlayerOnBase( 0, true );
                if(scorer != null)
			    {
                    scorer.MarkerState = MatchPlayerMarkerState.Run;
                }

                //Wait to apply the runs until the overflowing marker animation completes
                ScreenManager.Instance.StartCoroutine(ApplyAllEarnedRuns(runsScored));
			break;
			
			case PlayByPlayType.BaseRunAttempt:
				PlayByPlayDataRunAttempt runData = playByPlayData as PlayByPlayDataRunAttempt;
                MatchPlayerMarker runAttmptMarker;
                // Leaving base 0 means a new marker is created at home. Only this case sets
                // markerOverflow for the animation.
                if (runData.m_fromBase == 0)
                {
                    runAttmptMarker = CreateNewMarker(runData.m_player, runData.m_team);
				}
                else
                {
                    runAttmptMarker = GetPlayerOnBase(runData.m_fromBase, true);
                }

                
				// Only markers still in None get Run or Safe here, so a state set by an earlier
				// event stays.
				if( runAttmptMarker != null && runAttmptMarker.MarkerState == MatchPlayerMarkerState.None )
				{
					if( runData.m_toBase == 0 )
					{
						runAttmptMarker.MarkerState = MatchPlayerMarkerState.Run;
					}
					else
					{
						runAttmptMarker.MarkerState = MatchPlayerMarkerState.Safe;
					}
				}
                
                bool markerOverflow = false;
                if (runData.m_fromBase == 0)
                {
                    markerOverflow = true;
                }

				runAttmptMarker.AnimateBaseRun( m_baseLocators[ runData.m_toBase ], m_baseLocators, markerOverflow, m_matchScreen.MatchSimulation.Match.FieldersChoice );
			break;
			
			case PlayByPlayType.Walk:
				PlayByPlayDataWalk walk = playByPlayData as PlayByPlayDataWalk;
				MatchPlayerMarker walkMarker = CreateNewMarker( walk.m_player, walk.m_team );
				message += " (WALK)";
				WalkPlayer( 1, walkMarker );
			break;
			
			case PlayByPlayType.NewPlay:
				// Below 3 outs, the coroutine waits for the runs label, then deletes markers that
				// crossed home and finishes the rest. At 3 outs it only finishes tweens, and
				// markers stay until TeamAtBat calls Reset.
				int side = m_matchScreen.MatchSimulation.Match.BattingTeamOuts;
				if( side < 3 )
				{
					ScreenManager.Instance.StartCoroutine( ResetTweenedMarkers() );
				}
				else
				{
					FinishAllTweens();
				}
			break;
			
			case PlayByPlayType.Steal:
				FinishAllTweens();
				
                PlayByPlayDataSteal steal = playByPlayData as PlayByPlayDataSteal;
				int toBase = steal.m_baseNum;
                // The stealer is looked up one base behind the target. With wraparound, a steal of
                // home (0) looks on base 3.
                MatchPlayerMarker stealMarker = GetPlayerOnBase(DecrementBaseNum(toBase), true);
				stealMarker.MarkerState = MatchPlayerMarkerState.Steal;
				stealMarker.AnimateBaseRun( m_baseLocators[ toBase ], m_baseLocators, false, m_matchScreen.MatchSimulation.Match.FieldersChoice );
			break;
			
			case PlayByPlayType.TeamAtBat:
				Reset();
			break;

			case PlayByPlayType.HomeRun:
				PlayByPlayDataHomeRun homeRun = playByPlayData as PlayByPlayDataHomeRun;
				// A home run makes a new marker at home and animates it back to locator 0, with
				// the overflow flag set.
				MatchPlayerMarker homeRunMarker = CreateNewMarker( homeRun.m_action.Batter, homeRun.m_team );
				homeRunMarker.MarkerState = MatchPlayerMarkerState.Run;
				message += " (HOME RUN)";
				homeRunMarker.AnimateBaseRun( m_baseLocators[ 0 ], m_baseLocators, true, m_matchScreen.MatchSimulation.Match.FieldersChoice );
			break;
			
			case PlayByPlayType.StrikeOut:
				PlayByPlayDataStrikeOut so = playByPlayData as PlayByPlayDataStrikeOut;
				MatchPlayerMarker homeRunSOMarker = CreateNewMarker( so.m_player, so.m_team );
				message += " (SO)";
                homeRunSOMarker.AnimateOut();
			break;
			
			case PlayByPlayType.Debug:
			break;
			
			default:
			// Unhandled types blank the message.
			message = "";
			break;
		}
		
		DebugLogAllPlayers();
	}

    /// <summary>
    /// Stage one of the runs label grows it over m_tweenTime. The tween then calls
    /// AnimateTextStage2 by name on this object, so renaming that method breaks the chain.
    /// </summary>
    public void AnimateRunText()
    {
        m_runs.gameObject.SetActive(true);
        m_scaleRunsTextTween.Time = m_tweenTime;
        m_scaleRunsTextTween.ScaleTo = new Vector3(m_originalRunTextScale.x * m_runTextTweenScale, m_originalRunTextScale.y * m_runTextTweenScale, m_originalRunTextScale.z);
        m_scaleRunsTextTween.EaseType = iTween.EaseType.linear;
        m_scaleRunsTextTween.CompleteFunction = new TweenFunction() { TargetFunctionName = "AnimateTextStage2", TargetObject = this.gameObject };

        m_scaleRunsTextTween.Run(m_runs.gameObject);
    }

    /// <summary>
    /// Holds the enlarged label for m_tweenTime × multiplier seconds (0.25 s by default). It then
    /// shrinks the label to a fixed 0.75 scale and calls RunTextTweenComplete by name.
    /// </summary>
    public IEnumerator AnimateTextStage2()
    {
        yield return new WaitForSeconds(m_tweenTime * m_eventTextTimeMultiplier);

        m_scaleRunsTextTween2.Time = m_tweenTime;
        m_scaleRunsTextTween2.ScaleTo = new Vector3(.75f, .75f, .75f);
        m_scaleRunsTextTween2.EaseType = iTween.EaseType.linear;
        m_scaleRunsTextTween2.CompleteFunction = new TweenFunction() { TargetFunctionName = "RunTextTweenComplete", TargetObject = this.gameObject };

        m_scaleRunsTextTween2.Run(m_runs.gameObject);
    }

    /// <summary>
    /// Hides the label and releases coroutines that wait on m_animatingRunsText.
    /// </summary>
    public void RunTextTweenComplete()
    {
        m_runs.gameObject.SetActive(false);
        m_animatingRunsText = false;
    }

	/// <summary>
	/// Runs on ScreenManager's coroutine host. Walking backwards keeps deletions that shrink the
	/// list from skipping a marker.
	/// </summary>
	public IEnumerator ResetTweenedMarkers()
	{
        while (m_animatingRunsText)
        {
            yield return null;
        }

		for( int i = m_activePlayerMarkers.Count - 1; i >= 0; --i )
		{
			if( m_activePlayerMarkers[ i ].DidCrossHome )
			{
                m_activePlayerMarkers[i].Delete(0); //Remove
            }
			else
			{
                m_activePlayerMarkers[i].FinishTween();
            }
        }
    }
    
    /// <summary>
    /// Clamps the count, plays the label if it is not already playing, waits for it, and then waits
    /// until m_runsDuringPlay is set to 0 from outside.
    /// </summary>
    private IEnumerator ApplyAllEarnedRuns(int runsScored)
    {
        m_runsDuringPlay = runsScored;

        // For example, 5 runs is capped and shown as "4 RUNS".
        if (m_runsDuringPlay > 4)
        {
            Debug.LogWarning("Over 4 player markers crossed home. A cap of 4 has been applied");
            m_runsDuringPlay = 4;
        }

        //Wait for the run text to display, if we haven't already
        if (m_runsDuringPlay > 0 && !m_animatingRunsText)
        {
            m_animatingRunsText = true;

            // A count of 1 gives "1 RUN", and 2 gives "2 RUNS".
            if (m_runsDuringPlay == 1)
            {
                m_runs.text = string.Format("{0} RUN", m_runsDuringPlay);
            }
            else
            {
                m_runs.text = string.Format("{0} RUNS", m_runsDuringPlay);
            }

            AnimateRunText();
            
            while (m_animatingRunsText)
            {
                yield return null;
            }
        }

		while( m_runsDuringPlay > 0 )
		{
			yield return null;
		}
	}
	
	void LargeTextTweenStage2()
	{
		// Delay and duration are equal. With a user sim delay of 1, the text waits 0.125 s and
		// then shrinks over 0.125 s to zero, after which LargeTextTweenComplete hides it.
		m_scaleTween.Time = m_tweenTime * SimManager.Instance.UserSimDelay * m_simSpeedMultiplier;
		m_scaleTween.Delay = m_tweenTime * SimManager.Instance.UserSimDelay * m_simSpeedMultiplier;
		m_scaleTween.ScaleTo = new Vector3(0, 0, 0);
		m_scaleTween.EaseType = iTween.EaseType.linear;
		m_scaleTween.CompleteFunction = new TweenFunction(){ TargetFunctionName = "LargeTextTweenComplete", TargetObject = this.gameObject };
		m_scaleTween.Run( m_largeTextContainer );
	}
	
	void LargeTextTweenComplete()
	{
		m_largeTextContainer.SetActive( false );
	}
	
	int IncrementBaseNum( int curBaseNum )
	{
		// Base 3 wraps to home (0), and any other base moves up by one.
		return ( curBaseNum == 3 ? 0 : curBaseNum + 1 );
	}
	
	int DecrementBaseNum( int curBaseNum )
	{
		// Home (0) wraps back to base 3.
		return ( curBaseNum == 0 ? 3 : curBaseNum - 1 );
	}
	
	/// <summary>
	/// A forced advance that recurses up the bases. The player pushes the occupant of toBase ahead
	/// first, so animations start from the lead runner. For example, with bases 1 and 2 occupied:
	/// Walk(1, batter) calls Walk(2, runner on 1), which calls Walk(3, runner on 2). Base 3 is
	/// empty, so the chain stops there.
	/// </summary>
	void WalkPlayer( int toBase, MatchPlayerMarker player )
	{
		player.MarkerState = MatchPlayerMarkerState.Walk;
		
		MatchPlayerMarker nextPlayer = GetPlayerOnBase( toBase, false );
		// The recursion stops at home, because a player forced to base 0 scores.
		if( nextPlayer != null && toBase != 0 ) //1,2,3
		{
			int newBase = IncrementBaseNum( toBase );
			WalkPlayer( newBase, nextPlayer );
		}
		
		if( toBase == 0)
		{
			player.MarkerState = MatchPlayerMarkerState.Run;
		}
		
		player.AnimateWalk( m_baseLocators[ toBase ], m_baseLocators );
	}
	
	/// <summary>
	/// Removing a marker that is not in the list does nothing.
	/// </summary>
	public void RemoveMarker( MatchPlayerMarker player )
	{
		int numMarkers = m_activePlayerMarkers.Count;
		
		m_activePlayerMarkers.Remove( player );
	}
	
	/// <summary>
	/// Returns null when no marker stands on the base. If several do, the last one in list order
	/// wins. errorOnNull only decides whether DebugLogAllPlayers runs on a miss.
	/// </summary>
	public MatchPlayerMarker GetPlayerOnBase( int baseIndex, bool errorOnNull = true )
	{
		MatchPlayerMarker markerOnBase = null;
		int markersOnBase = 0;
		foreach( MatchPlayerMarker player in m_activePlayerMarkers )
		{

			if( (int)player.OnBase == baseIndex )
			{
				markerOnBase = player;
				++markersOnBase;
			}
		}
		
		if( markerOnBase == null && errorOnNull )
		{
			DebugLogAllPlayers();
		}
		return markerOnBase;
	}
	
	void DebugLogAllPlayers()
	{                                            
	}
	
	MatchPlayerMarker CreateNewMarker( SimPlayer player, SimTeam team )
	{
		GameObject newMarkerObject = (GameObject) Instantiate( m_playerMarkerPrefab );
		// Parented under the animation panel at unit scale, so the prefab sizes in panel space.
		newMarkerObject.transform.parent = m_animationPanel.transform;
		newMarkerObject.transform.localScale = Vector3.one;
		
		MatchPlayerMarker newMarker = newMarkerObject.GetComponent< MatchPlayerMarker >();
		newMarker.DepthChart = this;
		
		//set the correct teams main color on the marker
		if( team != null )
		{
			if( team.Side == TeamSide.Home )
			{
				newMarker.m_markerSprite.color = m_matchScreen.HomeTeamMainColor;
				newMarker.Logo.mainTexture = m_matchScreen.HomeTeamLogo;
			}
			else
			{
				newMarker.m_markerSprite.color = m_matchScreen.AwayTeamMainColor;
				newMarker.Logo.mainTexture = m_matchScreen.AwayTeamLogo;
			}
		}
		
		newMarker.StartPosition( m_baseLocators[ 0 ] );
		newMarker.SetSimSpeed();

		// Flags the marker when this sim player is the game state's human player.
		newMarker.SetHumanPlayer( player.IPlayer == ObjectPersistence.CYVERAGameState.Instance.HumanPlayer );
		
		// Every marker made here starts at home and is registered before it is returned.
		m_activePlayerMarkers.Add( newMarker );
		return newMarker;
	}
	
	public void FinishAllTweens()
	{
		// Iterates backwards in case finishing a tween changes the list.
		for( int i = m_activePlayerMarkers.Count - 1; i >= 0; --i )
		{
			m_activePlayerMarkers[ i ].FinishTween();
		}
	}
}
