/*
 * Drives one baseball pitch along this path. On awake it takes the ball and strike zones from the
 * MicroGamesManager. ThrowPitch picks a random travel time, tweens the ball along the path, sets
 * its strike zone and disables the path. PathAnalyzed stores the score and raises PitchStart.
 * TweenToPositionComplete later raises PitchComplete with that stored score and hides the ball.
 */
using System;
using UnityEngine;

public class Pitch : Path
{
	private Ball m_ball = null;
	private Collider[] m_strikeZones = null;
	public  int m_strikeZoneID = 0;
	private float m_score = 0f;

	public float m_throwTimeSlow = 1f;
	public float m_throwTimeFast = 0.5f;
	private float m_throwTime = 1f;								// how long it takes the ball to reach the batter 
    public float ThrowTime { get { return m_throwTime; } }
	
	public bool m_InStrikeZone = true;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;
	
	public delegate void EventHandler( float score );
	public event EventHandler PitchStart;
	public event EventHandler PitchComplete;
	
	public delegate void DetectEventHandler();
	public event DetectEventHandler StartPitchDetection;
	
	public override void OnAwake()
	{
		base.OnAwake();
		MicroGamesManager m_MGM = GameObject.Find("MicroGamesManager").GetComponentInChildren<MicroGamesManager>();
		m_ball = m_MGM.Ball;
		m_strikeZones = m_MGM.StrikeZones;
		// Swapping keeps fast no greater than slow, so the range drawn from in ThrowPitch is
		// ordered.
		if (m_throwTimeFast > m_throwTimeSlow)
		{
			float temp = m_throwTimeFast;
			m_throwTimeFast = m_throwTimeSlow;
			m_throwTimeSlow = temp;
		}
	}

	public override void OnStart()
	{
		base.OnStart();
		SetEnabled(false);
	}

	public void ForceAnalyzePitch()
	{
		if (PathAnalyzer != null)
		{
			PathAnalyzer.AnalyzePath();
		}
		else
		{
			// Without an analyzer, the pitch is scored as 1.
			PathAnalyzed(1f);
		}
	}

	public void ThrowPitch( float speedMultiplier )
	{
		// Example: with a range of 0.5 to 1, a draw of 0.8 and a multiplier of 2, the throw time
		// is 0.4 seconds.
		m_throwTime = UnityEngine.Random.Range(m_throwTimeFast, m_throwTimeSlow)/ speedMultiplier;
		
		m_ball.Show();
		m_ball.TweenToPositionPath( PathName, m_throwTime, m_easeType, gameObject );

        AudioController.PlayWithPitchShiftAdditive( "SFX_PitchBall", Utilities.Remap(m_throwTime, 1f, 0.4f, -4f, 4f) );

		SetStrikeZone();
		SetEnabled(false);
	}
	
	public override void StartPathDetection()
	{
		if ( StartPitchDetection != null )
		{
			StartPitchDetection();
		}
	}
	
	public override void PathAnalyzed( float score )
	{
		m_score = score;
		if ( PitchStart != null )
		{
			PitchStart( m_score );
		}
		
		Hide();
	}
	
	public void TweenToPositionComplete()
	{
		m_ball.TweenToPositionComplete();
		if ( PitchComplete != null )
		{
			PitchComplete( m_score );
		}
		m_ball.Hide();
	}
	
	public override void SetEnabled( bool bEnabled )
	{
		base.SetEnabled(bEnabled);
	}
	
	public void SetStrikeZone()
	{
		// An out-of-range ID is clamped to a valid index, so 5 with three zones becomes 2.
		m_strikeZoneID = (int)Mathf.Clamp( m_strikeZoneID, 0, m_strikeZones.Length-1 );
		if ( m_strikeZones[ m_strikeZoneID ] != null )
		{
			m_ball.StrikeZone = m_strikeZones[ m_strikeZoneID ];
		}
		else
		{
			// An empty slot falls back to the scene object named StrikeZone_0.
			m_ball.StrikeZone = GameObject.Find("StrikeZone_0").collider;
		}
	}
}
