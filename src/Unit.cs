/*
 * Base movement component for a character. Awake caches the CharacterController and a child
 * Animator, then calls the OnAwake hook. Each frame, Update moves the controller by MoveDirection
 * times Speed and then calls the OnUpdate hook that subclasses override. Setting Speed also drives
 * the animator's speed parameter, so it must not be set before Awake has cached the animator.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class Unit : MonoBehaviour {

	#region Members
	private CharacterController m_characterController;
	private Animator m_animator;

	private Vector3 m_facingDirection = Vector3.zero;
	private Vector3 m_moveDirection = Vector3.zero;
	private float m_maxSpeed = 10.0f;
	private float m_minSpeed = 5.0f;
	private float m_moveSpeed = 10.0f;
	#endregion

	#region Properties
	public CharacterController Controller
	{
		get { return m_characterController; }
	}

	public Animator Animator
	{
		get { return m_animator; }
	}

	public Vector3 FacingDirection
	{
		set { m_facingDirection = value; }
		get { return m_facingDirection; }
	}

	public Vector3 MoveDirection
	{
		set { m_moveDirection = value; }
		get { return m_moveDirection; }
	}

	public float MaxSpeed
	{
		set { m_maxSpeed = value; }
		get { return m_maxSpeed; }
	}

	public float MinSpeed
	{
		set { m_minSpeed = value; }
		get { return m_minSpeed; }
	}

	public float Speed
	{
		set
		{
			m_moveSpeed = value;
			// Positive speeds go through Utilities.Remap from the MinSpeed to MaxSpeed range onto
			// 0.015 to 1.0. Zero or negative speeds set the animator speed to 0.
			if ( m_moveSpeed > 0.0f )
				m_animator.SetFloat( "speed", Utilities.Remap( m_moveSpeed, m_minSpeed, m_maxSpeed, 0.015f, 1.0f) );
			else
				m_animator.SetFloat( "speed", 0.0f );
		}
		
		get { return m_moveSpeed; }
	}

	public Vector3 Position
	{
		set { transform.position = value; }
		get { return transform.position; }
	}
	
	#endregion
	
	void Awake()
	{
		m_characterController = this.gameObject.GetComponent< CharacterController>();
		m_animator = this.gameObject.GetComponentInChildren< Animator >() as Animator;

		// Allow derived classes to setup a custom OnAwake
		OnAwake();
	}

	// Derived classes should override this
	public virtual void OnAwake()
	{
	}

	// Derived classes should override this
	public virtual void OnUpdate()
	{
	}

	//--- MonoBehavior Method ---
	// Update is called once per frame
	void Update () 
	{
		// Update using Character Controller 

		if( m_characterController.enabled == true )
		{
			// SimpleMove ignores the vertical part and applies gravity, so MoveDirection times
			// Speed acts as a horizontal velocity in units per second.
			m_characterController.SimpleMove( MoveDirection * Speed );
		}
	
		OnUpdate();
	}
}
