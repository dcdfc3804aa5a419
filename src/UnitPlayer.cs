/*
 * Player-driven unit for a baseball-style game. Each frame it steers toward a mouse point cast
 * onto an input plane, or toward an auto-move target, or else stands still. It then faces its
 * follow target and keeps an indicator under itself. Roles and actions are raised as animator
 * booleans, and OnAnimatorUpdate clears each one once its named transition starts, so each raise
 * plays once. Catches arrive when the collision handler calls HandleTriggerEnter, which raises
 * BallCaught.
 */
using UnityEngine;

public class UnitPlayer : Unit
{
	public delegate void EventHandler();
	public event EventHandler BallCaught;
	
	public GameObject m_inputPlane;
	public GameObject PlayerIndicator { set; get; }

	public bool AutoMove
	{
		set { m_bAutoMove = value; }
		get { return m_bAutoMove; }
	}

	public UnitCollisionHandler collisionHandler;
	public bool HasRecievedInput
	{
		get { return m_bHasRecievedInput; }
	}
	
	private Camera m_inputCamera;

	private bool m_bAutoMove = false;
	private bool m_bHasRecievedInput = false;
	private bool m_bMoveOnInput = false;
	
	private Vector3 m_vFollowTarget = Vector3.zero;
	private PlayerState m_currentPlayerState = PlayerState.None;

	private Vector3 m_vCatchOffset = Vector3.zero;

	public Vector3 FollowTarget
	{
		set { m_vFollowTarget = value; }
		get { return m_vFollowTarget; }
	}

	public PlayerState CurrentPlayerState
	{
		get { return m_currentPlayerState; }
	}

	public bool MoveOnInput
	{
		set { m_bMoveOnInput = value; }
		get { return m_bMoveOnInput; }
	}

	public Vector3 CatchPosition
	{
		get { return transform.position + m_vCatchOffset;}
	}

	public Camera InputCamera
	{
		set { m_inputCamera = value; }
		get { return m_inputCamera; }
	}

	public override void OnAwake()
	{
		// CatchPosition adds this offset to the transform position, so a player at (3,0,5) catches
		// at (3,1,4).
		m_vCatchOffset = new Vector3( 0.0f, 1.0f, -1.0f);

		base.OnAwake();
	}

	public override void OnUpdate()
	{
		OnAnimatorUpdate();

		// Steering needs all of these: MoveOnInput set, an input camera, the plane's collider
		// enabled, and the left mouse button held. Taking input cancels auto-move and marks
		// HasRecievedInput.
		if ( m_bMoveOnInput && (m_inputCamera != null) && m_inputPlane.collider.enabled == true && Input.GetMouseButton( 0 ) )
		{
			m_bAutoMove = false;
			m_bHasRecievedInput = true;

			Speed = MaxSpeed;

			RaycastHit Hit = new RaycastHit();
			Ray screenRay = m_inputCamera.ScreenPointToRay ( Input.mousePosition );

			Debug.DrawRay( screenRay.origin, screenRay.direction * 100.0f, Color.yellow);
			// The ray is tested only against the input plane up to 200 units. On a miss, the
			// previous MoveDirection and follow target stay in effect.
			if( m_inputPlane.collider.Raycast(screenRay, out Hit, 200.0f) == true )
			{
				Vector3 playerOrigin = this.gameObject.transform.position;
				Vector3 inputOrigin = Hit.point;

				// Heights are zeroed so that direction and distance are measured on the ground
				// plane.
				playerOrigin.y = 0.0f;
				inputOrigin.y = 0.0f;

				Vector3 direction = inputOrigin - playerOrigin;
				
				// Check distance here, so player doesn't jitter the closer it gets
				if( Utilities.GetDistanceXZ( inputOrigin,  playerOrigin ) >= 2.0f )
				{
					Debug.DrawLine( playerOrigin, inputOrigin);
					
					// Player's movement direction
					MoveDirection = Vector3.Normalize( inputOrigin - playerOrigin );
					
					// Update the Character's position
					m_vFollowTarget = playerOrigin + ( MoveDirection * 10.0f);
				}				
			}

			// MoveDirection is unit length or zero, so this writes 1 while steering, replacing the
			// value the Speed setter wrote above.
			Animator.SetFloat( "speed", Mathf.Clamp( MoveDirection.magnitude, 0.0f, 1.0f ) );
		}
		else if ( m_bAutoMove == true )
		{
			// Player's movement direction
			MoveDirection = Vector3.Normalize( m_vFollowTarget - this.gameObject.transform.position );
			// Check distance here, so player doesn't jitter the closer it gets
			if ( Utilities.GetDistanceXZ( m_vFollowTarget, this.gameObject.transform.position) <= 0.5f )
			{
				MoveDirection = Vector3.zero;
				m_bAutoMove = false;
			}
		}
		else
		{
			// With no input and no auto-move, the unit stands still, its animator speed drops to 0
			// and the runner flag clears.
			MoveDirection = Vector3.zero;
			Animator.SetFloat( "speed", 0.0f );
			Animator.SetBool( "isRunner", false );
		}

		// Face the character in the direction its moving
		Vector3 facingDirection = ( m_vFollowTarget - transform.position ).normalized;
		facingDirection.y = 0.0f;
		if( facingDirection.magnitude > 0.0f )
		{		
			Quaternion targetRotation = Quaternion.LookRotation ( facingDirection );
			transform.rotation = targetRotation;
		}

		// Update the indicator position
		if( PlayerIndicator != null )
			PlayerIndicator.transform.position = new Vector3( Position.x, PlayerIndicator.transform.position.y, Position.z );
		
		base.OnUpdate();
	}
	
	/// <summary>
	/// The target is flattened to y = 0. OnUpdate keeps steering toward it until the unit is within
	/// 0.5 units or mouse input takes over.
	/// </summary>
	public void AutoMoveToTarget( Vector3 vTarget, float speed )
	{
		m_bAutoMove = true;

		Vector3 playerOrigin = this.gameObject.transform.position;
		playerOrigin.y = 0.0f;
		vTarget.y = 0.0f;
		MoveDirection = Vector3.Normalize( vTarget - playerOrigin );
		// Update the Character's position
		m_vFollowTarget = vTarget;

		Speed = speed;
	}

	public void EanbleCatchCollider()
	{
		// The catch collider is switched by activating or deactivating the handler's GameObject.
		if( collisionHandler )
		{
			collisionHandler.SetEnabled( true );
		}
	}

	public void DisableCatchCollider()
	{
		if( collisionHandler )
		{
			collisionHandler.SetEnabled( false );
		}
	}

	private void OnAnimatorUpdate()
	{
		// Only layer 0 is checked, and at most one branch runs per frame. Each branch resets the
		// flag that started the current transition, so the transition is not re-entered.
		if ( Animator.IsInTransition(0) )
		{
			AnimatorTransitionInfo transitionInfo = Animator.GetAnimatorTransitionInfo(0);

			if ( transitionInfo.IsUserName("FieldingIdle->IdleWithBall") )
			{
				Animator.SetBool( "hasBall", false );
			}
			else if ( transitionInfo.IsUserName("AnyState->PitcherIdle") )
			{
				Animator.SetBool( "isPitcher", false );
			}
			else if ( transitionInfo.IsUserName("PitcherIdle->PitcherPitch") || transitionInfo.IsUserName("FieldingTdleWithBall->FieldingThrow") )
			{
				Animator.SetBool( "throw", false );
			}
			else if ( transitionInfo.IsUserName("AnyState->FieldingIdle") )
			{
				Animator.SetBool( "isFielder", false );
			}
			else if ( transitionInfo.IsUserName("FieldingIdle->PopFlyIdle") )
			{
				Animator.SetBool( "waitForCatch", false );
			}
			else if ( transitionInfo.IsUserName("FieldingIdle->CatchOnBaseIdle") )
			{
				Animator.SetBool( "isBaseman", false );
			}
			else if ( transitionInfo.IsUserName("FieldingPopFlyIdle->FieldingCatch") || 
			          transitionInfo.IsUserName("CatcherIdle->CatchMid") || 
			          transitionInfo.IsUserName("FieldingCatchOnBaseIdle->FieldingCatchOnBase") )
			{
				Animator.SetBool( "catch", false );
			}
			else if ( transitionInfo.IsUserName("AnyState->CatcherIdle") )
			{
				Animator.SetBool( "isCatcher", false );
			}
			else if ( transitionInfo.IsUserName("AnyState->BatterIdle") )
			{
				Animator.SetBool( "isBatter", false );
			}
			else if ( transitionInfo.IsUserName("BatterLoad->BatterSwing") )
			{
				// Starting the swing clears both the load and swing flags.
				Animator.SetBool( "load", false );
				Animator.SetBool( "swing", false );
			}
			else if ( transitionInfo.IsUserName("FieldingIdle->LookRight") )
			{
				Animator.SetBool( "lookRight", false );
			}
			else if ( transitionInfo.IsUserName("FieldingIdle->LookLeft") )
			{
				Animator.SetBool( "lookLeft", false );
			}
			else if ( transitionInfo.IsUserName("AnyState->RunnerIdle") )
			{
				Animator.SetBool( "isRunner", false );
			}
		}
	}

	/// <summary>
	/// Sets the animator flag for the given role. The flags are not cleared here; OnAnimatorUpdate
	/// clears them when the matching AnyState transition begins.
	/// </summary>
	public void SetPlayerState( PlayerState state )
	{
		// Pitcher
		if( state == PlayerState.Pitcher )
		{
			Animator.SetBool( "isPitcher", true );
		}
		// Fielder
		else if( state == PlayerState.Fielder )
		{
			// The integer overload of Random.Range excludes its maximum, so readiness is 0 or 1
			// with even odds.
			if( Random.Range( 0, 2 ) == 1)
				Animator.SetFloat( "readiness", 1.0f );
			else
				Animator.SetFloat( "readiness", 0.0f );

			Animator.SetBool( "isFielder", true );
		}
		// Baseman
		else if( state == PlayerState.Baseman )
		{
			if( Random.Range( 0, 2 ) == 1)
				Animator.SetFloat( "readiness", 1.0f );
			else
				Animator.SetFloat( "readiness", 0.0f );

			Animator.SetBool( "isFielder", true );
			// A baseman raises both isFielder and isBaseman.
			Animator.SetBool( "isBaseman", true );
		}
		// Catcher
		else if( state == PlayerState.Catcher )
		{
			Animator.SetBool( "isCatcher", true );
		}
		// Batter
		else if( state == PlayerState.Batter )
		{
			Animator.SetBool( "isBatter", true );
		}
		// Runner
		else if( state == PlayerState.Runner )
		{
			Animator.SetBool( "isRunner", true );
		}
		// Error
		else
		{
			Debug.LogError("Unhandled Player State");
		}

		// The state is stored even after the unhandled-state error.
		m_currentPlayerState = state;
	}

	//--- Pitcher Functions ---
	public void StartThrow()
	{
		Animator.SetBool( "throw", true );
	}

	//--- Batting Functions ---
	public void ReadySwing()
	{
		// ReadySwing, StartSwing and CancelSwing act only in the Batter state; in any other state
		// they log a warning.
		if( m_currentPlayerState == PlayerState.Batter)
		{
			Animator.SetBool( "load", true );
		}
		else
		{
			Debug.LogWarning("Trying to swign while not in the batting state!");
		}
	}

	public void StartSwing( float speed )
	{
		if( m_currentPlayerState == PlayerState.Batter)
		{
			Animator.SetBool( "swing", true );
		}
		else
		{
			Debug.LogWarning("Trying to swing while not in the batting state!");
		}
	}

	public void CancelSwing()
	{
		if( m_currentPlayerState == PlayerState.Batter)
		{
			Animator.SetBool( "load", false );
		}
		else
		{
			Debug.LogWarning("Trying to cancel swing while not in the batting state!");
		}
	}

	public bool HitReleaseTag()
	{
		// These tag checks read animator float parameters and count any value above zero as
		// reached.
		float fTag = Animator.GetFloat("release");
		return ( fTag > 0.0f );
	}

	public bool HitCaughtTag()
	{
		float fTag = Animator.GetFloat("caught");
		return ( fTag > 0.0f );
	}

	public bool CanMakeContact()
	{
		float fTag = Animator.GetFloat("contact");
		return ( fTag > 0.0f );
	}

	//--- Fielder Functions ---
	public void Catch()
	{
		Animator.SetBool( "catch", true );
	}

	public void FieldingBall( bool bValue )
	{
		// Resets HasRecievedInput, so it reports only input received since this call.
		m_bMoveOnInput = bValue;
		m_bHasRecievedInput = false;

		if( bValue == true )
		{
			Animator.SetBool( "waitForCatch", true );
		}
		else
		{
			Animator.SetBool( "waitForCatch", false );
		}
	}

	public void EnableThrowing( bool bValue )
	{
		if( bValue == true )
		{
			Animator.SetBool( "hasBall", true );
		}
		else
		{
			Animator.SetBool( "hasBall", false );
		}
	}

	public void OnBallHit( bool bLookLeft )
	{
		if( bLookLeft == true )
		{
			// The look flag is cleared once the matching FieldingIdle look transition starts.
			Animator.SetBool( "lookLeft", true );
		}
		else
		{
			Animator.SetBool( "lookRight", true );
		}
	}

	public void HandleTriggerEnter(Collider other)
	{
		// The ball is matched by GameObject name. Auto-move stops only when BallCaught has at
		// least one subscriber.
		if( other.gameObject.name == "PhysicalBall" )
		{
			if( BallCaught != null )
			{
				BallCaught();
				m_bAutoMove = false;
			}
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// Logs each solid collision by both collider names.
		Debug.Log( collider.name + " Collides " + collision.collider.name );
	}

}
