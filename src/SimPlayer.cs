/*
 * Wraps an IPlayer with per-play simulation state: base-running flags, ball possession, assist
 * tracking, first-pitch and first-touch markers and a baseman flag. Skills and Role are read live
 * from the wrapped player. The rest is held locally, mostly in plain get/set properties. Two
 * methods pick random 0–8 indices for the next at-bat and limit how far each can fall below the
 * previous value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;

public class SimPlayer
{
    IPlayer m_player;

    int m_desiredBasesToRun;
    int m_startingBase;
    bool m_bForcedRun;
    bool m_bSafe;
    bool m_bStealingBase;
    bool m_bHasBall;
    bool m_bTrackForAssist;
    bool m_bFirstPitch = true;
    bool m_bFirstTouch = true;
    bool m_bWaitingForFieldingGame;
    int m_nextAtBatPitchIndex;
    int m_nextAtBatFieldIndex;
    int m_overNextAtBatFieldIndex;
    bool m_bIsBaseman;
    Texture2D m_numberDecal;

    public SimPlayer(IPlayer player)
    {
        m_player = player;
    }

    public Texture2D NumberDecal
    {
        get { return m_numberDecal; }
        set { m_numberDecal = value; }
    }

    public bool IsBaseman
    {
        get { return m_bIsBaseman; }
        set { m_bIsBaseman = value;}
    }

    public bool FirstPitch
    {
        get { return m_bFirstPitch; }
        set { m_bFirstPitch = value; }
    }

    public bool FirstTouch
    {
        get { return m_bFirstTouch; }
        set { m_bFirstTouch = value; }
    }

    public int NextAtBatPitchIndex
    {
        get { return m_nextAtBatPitchIndex; } 
        set 
        { 
            if(Role == PlayerRole.Pitcher)
                m_nextAtBatPitchIndex = value; 
        }
    }

    public int NextAtBatFieldIndex
    {
        get { return m_nextAtBatFieldIndex; } 
        set 
        { 
            m_nextAtBatFieldIndex = value; 
        }
    }

    public int OverNextAtBatFieldIndex
    {
        get { return m_overNextAtBatFieldIndex; } 
        set 
        { 
            m_overNextAtBatFieldIndex = value; 
        }
    }

    public bool WaitingForFieldingGame
    {
        get { return m_bWaitingForFieldingGame; } 
        set 
        { 
            m_bWaitingForFieldingGame = value; 
        }
    }

    /// <summary>
    /// Picks a new 0–8 index. If it lands more than five below the previous one, it is raised to
    /// exactly previous minus five. For example, previous 8 and roll 0 give idxDiff 1, so the index
    /// becomes 0 + 3 = 3.
    /// </summary>
    public void CalculateNextAtBatPitchIndex()
    {
        if(Role == PlayerRole.Pitcher)
        {
			int prevIdx = m_nextAtBatPitchIndex;
            m_nextAtBatPitchIndex = Random.Range(0, 9);
			int idxDiff = m_nextAtBatPitchIndex - prevIdx + 9;
			if(idxDiff < 4)
			{
				m_nextAtBatPitchIndex += 4 - idxDiff;
			}
			if(m_nextAtBatPitchIndex > 8)
            {
                m_nextAtBatPitchIndex = Mathf.Clamp(m_nextAtBatPitchIndex, 0, 8);
            }
        }
        else
        {
            // For a non-pitcher, only a log line is written and the stored index is left
            // unchanged.
            Debug.Log("Should not be setting this if you are the pitcher!");
        }
    }

    /// <summary>
    /// Applies the same rule as the pitch version to the field index: with previous 7 and roll 1,
    /// idxDiff is 3, so the index is raised by 1 to 2.
    /// </summary>
    public void CalculateNextAtBatFieldIndex()
    {
		int prevIdx = m_nextAtBatFieldIndex;
        m_nextAtBatFieldIndex = Random.Range(0, 9);
		int idxDiff = m_nextAtBatFieldIndex - prevIdx + 9;
		if(idxDiff < 4)
		{
			m_nextAtBatFieldIndex += 4 - idxDiff;
		}
        if(m_nextAtBatPitchIndex > 8)
        {
            m_nextAtBatFieldIndex = Mathf.Clamp(m_nextAtBatFieldIndex, 0, 8);
        }
    }

    public IDictionary<SkillType,Skill> Skills
    {
        get
        {
            return m_player.Skills;
        }
    }

    public PlayerRole Role
    {
        get
        {
            return m_player.Role;
        }
    }

    /// <summary>
    /// The human player's name is split on whitespace and the second word is returned when present,
    /// otherwise the first. Every other player shows its role name instead.
    /// </summary>
    public string Name
    {
        get
        {
            if (m_player == CYVERAGameState.Instance.HumanPlayer)
            {
                string[] names = m_player.Name.Split();
                if (names.Length > 1)
                    return names[1];
                return names[0];
            }
            else
            {
                return m_player.Role.ToString();
            }
        }
    }

    public IPlayer IPlayer
    {
        get { return m_player; }
    }

    public bool Safe
    {
        get { return m_bSafe; }
        set { m_bSafe = value; }
    }

    public bool StealingBase
    {
        get { return m_bStealingBase; }
        set { m_bStealingBase = value; }
    }

    public int DesiredBasesToRun
    {
        get { return m_desiredBasesToRun; }
        set { m_desiredBasesToRun = value; }
    }

    public bool ForcedRun
    {
        get { return m_bForcedRun; }
        set { m_bForcedRun = value; }
    }

    public bool HasBall
    {
        get { return m_bHasBall; }
        set { m_bHasBall = value; }
    }

    public bool TrackForAssist
    {
        get { return m_bTrackForAssist; }
        set { m_bTrackForAssist = value; }
    }

    public int StartingBase
    {
        get { return m_startingBase; }
        set { m_startingBase = value; }
    }

    /// <summary>
    /// Resets only the per-play running state. StartingBase, HasBall, TrackForAssist and the other
    /// flags keep their values.
    /// </summary>
    public void ClearBaseRunningFlags()
    {
        m_desiredBasesToRun = 0;
        m_bForcedRun = false;
        m_bSafe = false;
        m_bStealingBase = false;
    }
}
