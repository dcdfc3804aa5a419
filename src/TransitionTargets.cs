/*
 * Moves its object between named local positions listed in the inspector. It uses a reused
 * MoveToTween for animated moves and direct assignment for instant ones. None of its methods set
 * the base transition flags themselves.
 */
using UnityEngine;

public class TransitionTargets : TransitionBase 
{
	private MoveToTween moveTo = new MoveToTween();

	[SerializeField]
	private float time = 0.5f;

	[SerializeField]
	private Target[] targets = new Target[0];

	public void TransitionToTarget( string targetName ) 
	{
		moveTo.Time = time;
		moveTo.Position = GetTarget( targetName );
		moveTo.Run( gameObject );
	}

	public void TransitionFromTargetToTarget( string start, string finish ) 
	{
		// Snaps to the start position first, so the tween always begins there rather than from
		// wherever the object was.
		transform.localPosition = GetTarget( start );
		TransitionToTarget( finish );
	}

	public void ForceToTarget( string targetName ) 
	{
		transform.localPosition = GetTarget( targetName );
	}

	public Vector3 GetTarget( string targetName ) 
	{
		foreach( Target target in targets ) 
		{
			if( target.name == targetName ) 
			{
				return target.position;
			}
		}

		// An unknown name yields Vector3.zero, which cannot be told apart from a target set at the
		// origin.
		return Vector3.zero;
	}
	
	public void SetTarget( string targetName, Vector3 position )
	{
		foreach( Target target in targets ) 
		{
			if( target.name == targetName ) 
			{
				// Target is a class, so assigning through the loop variable updates the array's
				// entry. An unknown name is ignored and nothing is added.
				target.position = position;
				return;
			}
		}
		
		return;
	}

	[System.Serializable]
	private class Target 
	{
		public string name = string.Empty;
		public Vector3 position = Vector3.zero;
	}
}
