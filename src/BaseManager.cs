using ObjectPersistence;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Index 0 is home plate (the batter or catcher), and indices 1 to 3 are the bases.
/// </summary>
public class BaseManager
{
	// Array of size 4 for each base (we will know which base someone is on by arrary index)
	private List<SimPlayer> m_basemen;
	/// <summary>
	/// Always holds four slots. An empty base is null.
	/// </summary>
	private List<SimPlayer> m_baseRunners;
	/// <summary>
	/// Collects the runners who score during one play. UpdateBases counts and empties it.
	/// </summary>
	private Queue<SimPlayer> m_runnersScored;
	
	private bool			m_bEnableSimDebugLog = false;

	public BaseManager ()
	{
		m_basemen = new List<SimPlayer>();
		m_basemen.Add( null );
		m_basemen.Add( null );
		m_basemen.Add( null );
		m_basemen.Add( null );
		
		m_baseRunners = new List<SimPlayer>();
		m_baseRunners.Add( null );
		m_baseRunners.Add( null );
		m_baseRunners.Add( null );
		m_baseRunners.Add( null );
		
		m_runnersScored = new Queue<SimPlayer>();
	}
	
	public bool EnableSimDebugLog {	get { return m_bEnableSimDebugLog; } set { m_bEnableSimDebugLog = value; }	}
	
	public Queue<SimPlayer> RunnersScored 
	{
		get { return m_runnersScored; }
	}

	// Clears all the runners from the bases
	public void ClearBaseRunners()
	{
		for (int i = 0; i <= 3; ++i)
		{
			if (m_baseRunners[i] != null)
			{
				m_baseRunners[i].ClearBaseRunningFlags();
				m_baseRunners[i] = null;
			}
		}
		m_runnersScored.Clear();
	}
	
	public void SetupBasemen( SimTeam team )
	{
		// Clears runners first so no stale runner survives a change of fielding side.
		ClearBaseRunners();

		m_basemen[0] = team.GetPlayer( PlayerRole.Catcher );
		m_basemen[1] = team.GetPlayer( PlayerRole.FirstBaseman );
		m_basemen[2] = team.GetPlayer( PlayerRole.SecondBaseman );
		m_basemen[3] = team.GetPlayer( PlayerRole.ThirdBaseman );
	}
	
	public SimPlayer GetBaseman( int baseIndex )
	{
		return m_basemen[baseIndex];
	}
	
	public void AddBaseRunner( SimPlayer player, int baseIndex )
	{
		m_baseRunners[baseIndex] = player;
	}

	/// <summary>
	/// Puts the batter at home and pushes runners forward one base. This chains only through
	/// consecutive occupied bases, so with runners on 1 and 3 only the runner on 1 is forced.
	/// </summary>
	public void CheckForcedRuns( SimPlayer player )
	{
		m_baseRunners[0] = player;
		m_baseRunners[0].DesiredBasesToRun++;
		m_baseRunners[0].ForcedRun = true;
		
		for (int index = 1; index <= 3; ++index)
		{
			int prevBase = index-1;
			
			if (m_baseRunners[index] != null && m_baseRunners[prevBase] != null && m_baseRunners[prevBase].ForcedRun)
			{
	      		m_baseRunners[index].DesiredBasesToRun++;
				m_baseRunners[index].ForcedRun = true;
			}
		}		
	}
	
	/// <summary>
	/// Assumes a runner is at baseIndex.
	/// </summary>
	public void SetDesiredBasesToRun( int baseIndex, int desiredBasesToRun )
	{
		// DesiredBasesToRun can be > 0 if this is a forced run from the batter hitting the ball.
		if (desiredBasesToRun > 0 && m_baseRunners[baseIndex].ForcedRun)
		{
			// If this is a forced run, since the desired bases to should include the base the runner is on, we need to subtract 1 from teh count.
			desiredBasesToRun--;
		}
		
		m_baseRunners[baseIndex].DesiredBasesToRun += desiredBasesToRun;
		
		// Check if the player directly in front of the
		// player we're going to move is at a base that will block us.
		// If this is true, clamp us to the desired bases to run of that player
		// (minus the difference between us and that player)
		int nextRunnerIndex = GetNextRunnerIndex( baseIndex );
		if (nextRunnerIndex != -1)
		{
			int difference = nextRunnerIndex - baseIndex - 1;
			int clampedAmount = m_baseRunners[nextRunnerIndex].DesiredBasesToRun + difference;
			m_baseRunners[baseIndex].DesiredBasesToRun = Mathf.Clamp( m_baseRunners[baseIndex].DesiredBasesToRun, 0, clampedAmount );
		}

		int destinationBase = baseIndex + m_baseRunners[baseIndex].DesiredBasesToRun;

		if (destinationBase == baseIndex)
		{
			m_baseRunners[baseIndex].Safe = true;
		}
		
		// Scores immediately only when the destination is 5 or beyond. Other scoring runners are
		// handled by UpdateBases.
		if (destinationBase-3 > 1)
		{
			m_baseRunners[baseIndex].StartingBase = baseIndex;
			m_runnersScored.Enqueue( m_baseRunners[baseIndex] );
			
			// This Player has scored a run!
			m_baseRunners[baseIndex].ClearBaseRunningFlags();
			m_baseRunners[baseIndex] = null;
		}

		if (m_bEnableSimDebugLog)
		{
			if (m_baseRunners[baseIndex] == null )
				Debug.Log("Null runner trying to run (baseIndex = " + baseIndex + ", desiredBasesToRun = " + desiredBasesToRun + ")" );
			else
				Debug.Log(m_baseRunners[baseIndex].Role + " Wants to run " + m_baseRunners[baseIndex].DesiredBasesToRun);
		}
	}
	
	public void RemovePlayer( SimPlayer player )
	{
		for (int index = 0; index <= 3; ++index)
		{
			if ( m_baseRunners[index] == player )
			{
                m_baseRunners[index].ClearBaseRunningFlags();
				m_baseRunners[index] = null;
			}
		}
	}
	
	/// <summary>
	/// Moves runners from third down to home, so forward runners vacate their bases before trailing
	/// runners move onto them. Returns the runs scored and credits each scorer with a run.
	/// </summary>
	public int UpdateBases(bool bErrorOnPlay)
	{
		// Any destination above 3 counts as a run.
		for (int index = 3; index >= 0; --index)
		{
			if (m_baseRunners[index] != null)
			{
				int destinationBase = index + m_baseRunners[index].DesiredBasesToRun;
				m_baseRunners[index].StartingBase = index;
				
				if (destinationBase > 3)
				{
					m_runnersScored.Enqueue( m_baseRunners[index] );
					
					// This Player has scored a run!
			        m_baseRunners[index].ClearBaseRunningFlags();
					m_baseRunners[index] = null;
				}
				else if (destinationBase != index)
				{
					m_baseRunners[destinationBase] = m_baseRunners[index];
			        m_baseRunners[index].ClearBaseRunningFlags();
					m_baseRunners[index] = null;
				}
				else
				{
			        m_baseRunners[index].ClearBaseRunningFlags();	
				}
			}
		}
		
		if (m_bEnableSimDebugLog)
		{
			Debug.Log("Base Status -----------------------------");
			for (int index = 3; index >= 0; --index)
			{
				if (m_baseRunners[index] != null)
					Debug.Log("Base: " + index + " Player: " + m_baseRunners[index].Role );
				else
					Debug.Log("Base: " + index + " Player: " + "Empty" );
			}
			
			Debug.Log("--------------------------------------");
		}

		int numRunsScored = m_runnersScored.Count;
		foreach( var player in m_runnersScored )
		{
			player.IPlayer.IncrementStat( PlayerStatType.Runs, 1f );
		}
		
		m_runnersScored.Clear();		
		return numRunsScored;
	}
	
	public int GetNextRunnerIndex( int index )
	{
		int nextRunnerIndex = -1;
		for (int nextIndex = index+1; nextIndex <= 3; ++nextIndex)
		{
			if (m_baseRunners[nextIndex] != null)
			{	
				nextRunnerIndex = nextIndex;
				break;
			}
		}
		return nextRunnerIndex;
	}
	
	public int GetNumPlayersOnBase()
	{
		int playersOnBase = 0;

		// Starts at 1 so the batter at home is not counted.
		for (int baseIndex = 1; baseIndex <= 3; ++baseIndex)
		{
			if (m_baseRunners[baseIndex] != null)
			{
				playersOnBase++;
			}
		}
		return playersOnBase;
	}
	
	public SimPlayer GetPlayerOnBase( int index )
	{
		return (m_baseRunners[index] != null) ? m_baseRunners[index] : null;
	}
	
	/// <summary>
	/// Returns the live list, so changes made by the caller alter the base state.
	/// </summary>
	public List<SimPlayer> GetPlayersOnBase()
	{
		return m_baseRunners;
	}
}
