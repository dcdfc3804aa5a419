/*
 * Animates one player's marker on a base diagram. It tweens the marker along base positions whose
 * GameObject names parse to base numbers 0 to 3, with 0 as home, and pushes any runner standing on
 * the target base ahead first. When a move tween ends, the completion handler, named by string,
 * reads MarkerState to pick the event text (hit, walk, steal, out) or to record that the runner
 * crossed home. DepthChart and StartPosition must be set before any base run, because both the
 * runner lookup and the path start depend on them. FinishTween snaps everything to its end state
 * or destroys markers flagged for deletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchPlayerMarker : MonoBehaviour {
	private bool m_enableDebugPrints = false;
	public GameObject m_homeRunText;
	public GameObject m_eventText;
	public GameObject m_textContainer;
	public GameObject m_button;
	public UISprite m_markerSprite;
	[SerializeField]
	private UISprite m_markerShadowSprite;
	[SerializeField]
	private UITexture m_logo;
	/// <summary>
	/// Set by callers and by AnimateWalk or a scoring run; BaseRunTweenComplete reads it to pick
	/// the event text and then resets it to None unless the runner scored.
	/// </summary>
	private MatchPlayerMarkerState m_markerState = MatchPlayerMarkerState.None;
	private DepthChart m_depthChart;
	/// <summary>
	/// Base GameObject the marker stands on or is heading to, set by StartPosition and at the start
	/// of each AnimateBaseRun; its name is parsed as the base number.
	/// </summary>
	private GameObject m_onBase;
	private bool m_isFieldersChoice = false;
	[SerializeField]
	private bool m_toBeDeleted = false;
	[SerializeField]
	private bool m_isOut = false;
	[SerializeField]
	private bool m_isWalk = false;
	/// <summary>
	/// True only after a run tween ends in the Run state, meaning the runner reached home;
	/// TextTweenComplete then clears the depth chart's run count.
	/// </summary>
	private bool m_didCrossHome = false;
	/// <summary>
	/// Bases gained by the batter on the current run, later turned into hit text; e.g. base 0 to
	/// base 2 gives 2, shown as DOUBLE.
	/// </summary>
	private int m_basesRun = 0;
	[SerializeField]
	private string m_myGuid = string.Empty;
	[SerializeField]
	private float m_eventTextTimeMultiplier = 1.0f;
	/// <summary>
	/// Seconds left before Update hides the text container; it is reset each time event text is
	/// shown.
	/// </summary>
	private float m_killTimer = 4.0f;
	
	// Tweens
	private MoveToTween m_moveTween = new MoveToTween();
	/// <summary>
	/// Used both to scale the marker for an out and to animate the text container; each use
	/// overwrites its Time, ScaleTo and completion.
	/// </summary>
	private ScaleToTween m_scaleTween = new ScaleToTween(); 
	/// <summary>
	/// Used only to shrink the button at the end of an out.
	/// </summary>
	private ScaleToTween m_scaleTween2 = new ScaleToTween(); 
	
	// Speed
	private float m_tweenTimeDefault = 0.25f;
	/// <summary>
	/// Seconds per leg between two bases; SetSimSpeed recomputes it from the user's sim delay.
	/// </summary>
	private float m_tweenTime = 0.25f;
	private float m_simSpeedMultiplier = 0.5f;
	
	public UITexture Logo {
		get {
			return this.m_logo;
		}
		set {
			this.m_logo = value;
		}
	}
	
	public MatchPlayerMarkerState MarkerState {
		get {
			return this.m_markerState;
		}
		set {
			this.m_markerState = value;
		}
	}
	
	public DepthChart DepthChart {
		set {
			this.m_depthChart = value;
		}
	}

	public Base OnBase {
		get {
			// Parses the current base object's name, so StartPosition or a base run must have set
			// m_onBase first.
			return (Base)Int32.Parse(this.m_onBase.name);
		}
	}

	public bool DidCrossHome {
		get {
			return this.m_didCrossHome;
		}
	}

	// Generate unique ID on start
	void Start () {
		// The ID only appears in log lines, where it tells markers apart.
		m_myGuid = System.Guid.NewGuid().ToString();
	}

	/** 
	 * Determines if this marker is autonomous or a human player marker
	 */
	public void SetHumanPlayer( bool isHumanPlayer ) {
		// Human markers get a star sprite scaled to 32 and a logo lifted by 2 units; other markers
		// keep their sprite and drop to 75% opacity.
		if( isHumanPlayer ) {
			this.m_logo.transform.localPosition = this.m_logo.transform.localPosition + new Vector3(0f, 2f, 0f);
			this.m_markerSprite.spriteName = "match_star_base";
			this.m_markerSprite.transform.localScale = Vector3.one * 32;
			this.m_markerShadowSprite.spriteName = "match_star_base";
			this.m_markerShadowSprite.transform.localScale = Vector3.one * 32;
		} else {
			this.m_markerSprite.alpha = 0.75f;
		}
	}

	/**
	 * Determines speed of tweens
	 */
	public void SetSimSpeed() {
		// E.g. default 0.25 with a sim delay of 2 and multiplier 0.5 gives 0.25 seconds per leg; a
		// zero delay gives a time of zero.
		this.m_tweenTime = this.m_tweenTimeDefault * SimManager.Instance.UserSimDelay * this.m_simSpeedMultiplier;
	}
	
	/**
	 * Destroys marker
	 */
	public void Delete( float delay = 0.0f ) {
		this.DestroyMe();
	}

	/**
	 * Destroys marker
	 */
	private void DestroyMe() {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ") delete on base " + this.m_onBase);
		this.m_moveTween.Stop(base.gameObject, true);
		this.m_scaleTween.Stop(base.gameObject, true);
		this.m_scaleTween2.Stop(base.gameObject, true);
		base.gameObject.SetActive(false);
		// Removes this marker only if the chart still lists it as active; AnimateOut, for example,
		// will already have removed it.
		for( int i = 0; i < this.m_depthChart.ActivePlayerMarkers.Count; i++ ) {
			if( this.m_depthChart.ActivePlayerMarkers[i] == this ) {
				this.m_depthChart.RemoveMarker( this );
				break;
			}
		}
		Destroy(base.gameObject);
	}
	
	/**
	 * Moves this marker to the base it is supposed to be standing on
	 */
	public void StartPosition( GameObject atBase ) {
		// Places the marker without a tween; this must run before the first AnimateBaseRun, which
		// parses m_onBase's name.
		this.transform.localPosition = atBase.transform.localPosition;
		this.m_onBase = atBase;
	}

	/**
	 * Base running without making contact (walks and steals)
	 */
	public void AnimateWalk( GameObject toBase, List<GameObject> allBases ) {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ") walk to " + toBase );
		this.m_isWalk = true;
		this.MarkerState = MatchPlayerMarkerState.Walk;		
		bool isBatter = false;
		// Base 0 is home, so a walk ending there forces in a run and the marker is flagged for
		// deletion. Base 1 means this is the batter, who gets the WALK text when the tween ends.
		if( Int32.Parse(toBase.name) == 0 ) {
			// Walk in run
			m_toBeDeleted = true;
		} else if ( Int32.Parse(toBase.name) == 1) {
			//walk on base
			isBatter = true;
		}
		this.AnimateBaseRun( toBase, allBases, isBatter, false );
	}

	/**
	 * Animates the text event after a walk
	 */
	public void AnimateWalkText() {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ") walked to base " + this.m_onBase );
		this.m_eventText.GetComponent<UILabel>().text = "WALK";
		this.m_eventText.SetActive( true );

		this.AnimateTextStage1 ();
	}

	/**
	 * Convenience method for AnimateBaseRun
	 */
	public void AnimateBaseRun ( GameObject toBase, List<GameObject> allBases ) {
		// Treats the caller as the batter, so hit text appears when the run completes.
		this.AnimateBaseRun (toBase, allBases, true, false);
	}

	/**
	 * Tweens this marker from current base to next one
	 */
	public void AnimateBaseRun ( GameObject toBase, List<GameObject> allBases, bool isBatter, bool fieldersChoice ) {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ") baserun to " + toBase );
		List<Vector3> tweenPath = new List<Vector3>();
		int toBaseNum = Int32.Parse(toBase.name);
		int fromBaseNum = Int32.Parse( this.m_onBase.name );
		this.m_isFieldersChoice = ( FindObjectOfType(typeof(MatchSimulation)) as MatchSimulation ).Match.FieldersChoice;
		
		// A target of 0 is home: the path runs through each remaining base in order and ends at
		// home. E.g. from base 2 the path is bases 2, 3, then 0, giving three points and two tween
		// legs.
		if ( toBaseNum == 0 ) {
			// An Out state is kept so the runner is still put out when the tween ends.
			if ( this.MarkerState != MatchPlayerMarkerState.Out ) {
				this.MarkerState = MatchPlayerMarkerState.Run;
			}
			// About to score, make sure we advance everyone in front of us
			if( fromBaseNum < 3 ) {
				for( int i = fromBaseNum + 1; i <= 3; i++ ) {
					MatchPlayerMarker tempMarker = this.m_depthChart.GetPlayerOnBase( i, false );
					if( tempMarker != null ) {
						tempMarker.MarkerState = MatchPlayerMarkerState.Run;
						tempMarker.AnimateBaseRun( toBase, allBases, false, fieldersChoice );
						break;
					} 
				}
			}
			
			for( int i = fromBaseNum; i < 4; i++ ) {
				tweenPath.Add( allBases[i].transform.localPosition );
			}
			tweenPath.Add( allBases[0].transform.localPosition );
		} else {
			// Who is in front of me?
			MatchPlayerMarker markerToAdvance = this.m_depthChart.GetPlayerOnBase( toBaseNum, false );
			GameObject nextBase = toBaseNum == 3 ? allBases[0] : allBases[toBaseNum+1];
			// Runners marked out stay where they are.
			if ( markerToAdvance != null && !markerToAdvance.m_isOut ) {
				markerToAdvance.AnimateBaseRun( nextBase, allBases, false, fieldersChoice );
			} 
			for( int i = fromBaseNum; i <= toBaseNum; i++ ) {
				tweenPath.Add( allBases[i].transform.localPosition );
			}
		}
		
		// Make sure path has at least two items in it
		if( tweenPath.Count < 2 ) {
			tweenPath.Add( tweenPath[0] );
		}
		
		// Tween us onto the next base
		this.m_onBase = toBase;
		
		//Do the tween
		this.m_moveTween.Time = this.m_tweenTime * (tweenPath.Count-1.0f);
		this.m_moveTween.Path = tweenPath.ToArray();
		this.m_moveTween.CompleteFunction = null;
		this.m_moveTween.EaseType = iTween.EaseType.linear;
		
		// The completion handler is chosen by method name. The batter's variant carries the bases
		// gained into the hit text, while runners get none.
		if( isBatter ) {
			this.m_basesRun = toBaseNum - fromBaseNum;
			this.m_moveTween.CompleteFunction = new TweenFunction{ TargetFunctionName="BatterBaseRunTweenComplete", TargetObject=base.gameObject };
		} else {
			this.m_moveTween.CompleteFunction = new TweenFunction{ TargetFunctionName="RunnerBaseRunTweenComplete", TargetObject=base.gameObject };
		}
		this.m_moveTween.Run( base.gameObject );
		tweenPath.Clear();
	}

	/**
	 * Animates an out
	 */
	public void AnimateOut() {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ") animate out on base " + this.m_onBase);
		// An out marker leaves the depth chart at once and is flagged for deletion; it grows to
		// 1.25, and AnimateOutStage2 then shows the OUT text.
		this.m_isOut = true;
		this.m_toBeDeleted = true;
		this.m_depthChart.RemoveMarker( this );
		this.m_scaleTween.Time = this.m_tweenTime;
		this.m_scaleTween.ScaleTo = new Vector3(1.25f,1.25f,1.25f);
		this.m_scaleTween.EaseType = iTween.EaseType.linear;
		this.m_scaleTween.CompleteFunction = new TweenFunction{TargetFunctionName="AnimateOutStage2", TargetObject=base.gameObject};
		this.m_scaleTween.Run( base.gameObject );
	}

	/**
	 * Animates the event text after a hit
	 */
	public void AnimateHitText( int basesRun ) {
		bool isFieldersChoice = ScreenBlackboard.PlayStatsCache.FieldersChoice;
		// Picks the label from bases gained; a single on a fielder's choice reads FC, and counts
		// outside 1 to 4 leave the label text as it was.
		switch( basesRun ) {
		case 1:
			this.m_eventText.GetComponent<UILabel>().text = isFieldersChoice ? "FC" : "SINGLE";
			break;
		case 2:
			this.m_eventText.GetComponent<UILabel>().text = "DOUBLE";
			break;
		case 3:
			this.m_eventText.GetComponent<UILabel>().text = "TRIPLE";
			break;
		case 4:
			this.m_eventText.GetComponent<UILabel>().text = "HOME RUN!";
			break;
		}
		this.m_eventText.SetActive( true );

		this.AnimateTextStage1 ();
	}

	/**
	 * Animates the event text for a runner being safe
	 */
	public void AnimateSafeText( bool isSteal = false ) {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ") safe on base " + this.m_onBase );
		if( isSteal ) {
			this.m_eventText.GetComponent<UILabel>().text = "STEAL";
		} else {
			this.m_eventText.GetComponent<UILabel>().text = "SAFE";
		}
		this.m_eventText.SetActive( true );

		this.AnimateTextStage1 ();
	}

	/**
	 * Animates event text for a run scored
	 */
	public void AnimateRunEarned() {
		if ( this.m_enableDebugPrints ) Debug.Log("MatchPlayerMarker - (" + this.m_myGuid + ") homerun on base " + this.m_onBase);
		this.StartAnimateRunEarnedText();
	}
	
	/**
	 * Animates out event text stage 2
	 */
	private IEnumerator AnimateOutStage2() {
		this.m_eventText.GetComponent<UILabel>().text = "OUT";
		this.m_eventText.SetActive( true );

		this.AnimateTextStage1 ();
		// Wait until first animation is done
		yield return new WaitForSeconds( this.m_tweenTime * this.m_eventTextTimeMultiplier );
		// After the OUT text has held for tweenTime times the text multiplier, the button shrinks
		// to almost nothing.
		this.m_scaleTween2.Time = this.m_tweenTime;
		this.m_scaleTween2.ScaleTo = new Vector3(0.01f,0.01f,0.01f);
		this.m_scaleTween2.EaseType = iTween.EaseType.linear;
		this.m_scaleTween2.Run( this.m_button );
	}

	/**
	 * Called after a bserun tween is complete
	 */
	public void RunnerBaseRunTweenComplete() {
		// Named by string as a tween completion. Runners pass no base count, so they only show
		// text for steals or get put out.
		this.BaseRunTweenComplete( false, 0 );
	}

	public void BatterBaseRunTweenComplete() {
		// Passes the bases counted when the batter's run started.
		this.BaseRunTweenComplete( true, this.m_basesRun );
	}

	private void BaseRunTweenComplete() {
		// Treats the finished run as a batter's one-base advance.
		this.BaseRunTweenComplete( true, 1 );
	}

	private void BaseRunTweenComplete( bool isBatter, int basesRun ) {
		// Cleared first so that only a run ending in the Run state counts as crossing home.
		this.m_didCrossHome = false;
		// Outs and steal text apply to any marker, while hit and walk text apply only to the
		// batter.
		switch( this.MarkerState ) {
		case MatchPlayerMarkerState.Out:
			this.AnimateOut();
			break;
		case MatchPlayerMarkerState.Safe:
			if( isBatter ) {
				this.AnimateHitText( basesRun );
			}
			break;
		case MatchPlayerMarkerState.Walk:
			if( isBatter ) {
				this.AnimateWalkText();
			}
			break;
		case MatchPlayerMarkerState.Steal:
			this.AnimateSafeText( true );
			break;
		case MatchPlayerMarkerState.Run:
			this.m_didCrossHome = true;
			break;
		default:
			Debug.Log ( "Marker (" + this.m_myGuid + ") finished base run with state of " + this.MarkerState );
			break;
		}
		// Every state except Run goes back to None, so the next run has to set its state again; a
		// scoring runner keeps Run.
		if( !this.m_didCrossHome ) {
			this.MarkerState = MatchPlayerMarkerState.None;
		}
		this.m_isWalk = false;
	}
	
	public void StartAnimateRunEarnedText() {
		// Hides the marker button and shows the play's run total, e.g. 1 gives "1 RUN" and 3 gives
		// "3 RUNS"; zero reads "0 RUN".
		this.m_button.SetActive(false);
		if( this.m_depthChart.RunsDuringPlay <= 1 ) {
			this.m_homeRunText.GetComponent<UILabel>().text = string.Format( "{0} RUN", this.m_depthChart.RunsDuringPlay );
		} else {
			this.m_homeRunText.GetComponent<UILabel>().text = string.Format( "{0} RUNS", this.m_depthChart.RunsDuringPlay );
		}
		this.m_homeRunText.SetActive(true);

		this.AnimateTextStage1 ();
	}

	/// <summary>
	/// Logs and then runs AnimateRunEarned.
	/// </summary>
	public void ApplyEarnedRun() {
		Debug.Log ( "AnimateRunEarned" );
		this.AnimateRunEarned();
	}

	/**
	 * Animates event text scale from small to large
	 */
	private void AnimateTextStage1() {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ")  Animate text stage 1" );
		// Restarting the four-second timer keeps Update from hiding the container while this text
		// is on screen.
		this.m_killTimer = 4.0f;
		this.m_textContainer.SetActive(true);
		this.m_scaleTween.Time = this.m_tweenTime;
		this.m_scaleTween.ScaleTo = new Vector3(1.25f,1.25f,1.25f);
		this.m_scaleTween.EaseType = iTween.EaseType.linear;
		// AnimateTextStage2 is chained by name as the completion of the grow tween.
		this.m_scaleTween.CompleteFunction = new TweenFunction{TargetFunctionName="AnimateTextStage2", TargetObject=base.gameObject};
		this.m_scaleTween.Run( this.m_textContainer );
	}
	
	/**
	 * Animates event text scale from large to small
	 */
	private IEnumerator AnimateTextStage2() {
		if ( this.m_enableDebugPrints ) Debug.Log( "MatchPlayerMarker - (" + this.m_myGuid + ")  Animate text stage 2" );
		// Wait until first animation is done
		yield return new WaitForSeconds( this.m_tweenTime * this.m_eventTextTimeMultiplier );
		this.m_scaleTween.Time = this.m_tweenTime;
		// Settles at 0.75, the same container scale FinishTween restores at rest.
		this.m_scaleTween.ScaleTo = new Vector3(0.75f,0.75f,0.75f);
		this.m_scaleTween.EaseType = iTween.EaseType.linear;
		this.m_scaleTween.CompleteFunction = new TweenFunction{TargetFunctionName="TextTweenComplete", TargetObject=base.gameObject};
		this.m_scaleTween.Run( this.m_textContainer );
	}

	/**
	 * Clean up text elements and sub marker stuff
	 */
	private void TextTweenComplete() {
		if ( this.m_enableDebugPrints ) Debug.Log("MatchPlayerMarker - (" + this.m_myGuid + ") finished text tween - Base = " + this.OnBase + ", out = " + (this.m_isOut ? "true" : "false"));
		this.m_eventText.SetActive(false);
		// A runner that scored resets the depth chart's run count to zero once its text has
		// finished.
		if( this.m_didCrossHome ) {	
			this.m_depthChart.RunsDuringPlay = 0;
		}
		this.m_homeRunText.SetActive(false);
		
		// An out marker is flagged so the next FinishTween destroys it.
		if( this.MarkerState == MatchPlayerMarkerState.Out ) {
			this.m_toBeDeleted = true;
		}
	}

	/**
	 * Forces all tweens to finish and cleans up
	 */
	public void FinishTween() {
		if ( this.m_enableDebugPrints ) Debug.Log("MatchPlayerMarker - (" + this.m_myGuid + ") FinishTween, m_toBeDeleted = " + (m_toBeDeleted ? "true" : "false"));
		// Flagged markers are destroyed, and inactive ones are left alone. The rest stop all
		// tweens and jump to the end state on m_onBase, with default scales and no event text.
		if( this.m_toBeDeleted ) {
			this.Delete( 0f );
		} else if( this.gameObject == null || !this.gameObject.activeSelf ) {
			return;
		} else {
			this.m_moveTween.Stop( base.gameObject, true );
			this.m_scaleTween.Stop( base.gameObject, true );
			this.m_scaleTween2.Stop( base.gameObject, true );
			this.m_isOut = false;
			this.m_isWalk = false;
			base.gameObject.transform.localPosition = this.m_onBase.transform.localPosition;
			base.gameObject.transform.localScale = Vector3.one;
			this.m_button.transform.localScale = Vector3.one;
			this.m_textContainer.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
			this.m_eventText.SetActive( false );
			this.m_homeRunText.SetActive( false );
		}
	}

	private void Update() {
		// Counts down every frame; once it drops below zero the text container is hidden, unless
		// new text has reset the timer.
		this.m_killTimer -= Time.deltaTime;
		if( this.m_killTimer < 0.0f ) {
			this.m_textContainer.SetActive(false);
		}
	}
}
