/*
 * Runs one pitch-and-swing round of a batting mini game on the ball's own rigidbody, and scores
 * hits on a target. ThrowBall and Swing come in through GameEventManager events, and Update turns
 * two touches into input: a finger on one half of the screen steers a clamped reticule, and a
 * swipe on the other half is timed and measured. When the ball passes the near edge of the hit
 * zone after a valid swing, HitBall uses the swing's hitPoint, its distance and the swipe speed to
 * set the ball's velocity and show timing feedback. A collision starts a timer that ends in Reset,
 * which restores every flag, label and position for the next round. Many of the round's flags live
 * in Tweakables, so they are public and appear in the inspector.
 */
using UnityEngine;

namespace BattingPrototype
{
	public class BallWithReticuleAndSwipe : MonoBehaviour
	{
		/// <summary>
		/// Tuning numbers, scene references and round flags in one serializable block; Update and
		/// Reset read and clear many of these fields on every round.
		/// </summary>
		[System.Serializable]
		public class Tweakables
		{
			public Vector3 m_vFastballForce;
			public float m_grounderPitch;
			public float m_grounderMagnitude;
			
			public float m_straighDrivePitch;
			public float m_straighDriveMagnitude;
			
			public float m_sweetSpotPitch;
			public float m_sweetSpotMagnitude;

			public float m_popFlyPitch;
			public float m_popFlyMagnitude;
			
			/// <summary>
			/// These are fractions of the ball's start z, and Start multiplies them into
			/// m_hitZoneMinDistance and m_hitZoneMaxDistance: a start z of 60 with thresholds 0.1
			/// and 0.3 gives 6 and 18.
			/// </summary>
			public float m_hitZoneMinThreshold;
			public float m_hitZoneMaxThreshold;

			/// <summary>
			/// Band limits for the hitPoint passed to Swing. HitBall tests them as half-open [min,
			/// max) ranges in the order grounder, straight drive, sweet spot, pop fly, so where
			/// bands overlap the earlier one wins. The swipe angle is also remapped onto the span
			/// from m_grounderMaxThreshold to m_popFlyMinThreshold.
			/// </summary>
			public float m_grounderMaxThreshold;
			public float m_grounderMinThreshold;
			
			public float m_straightDriveMaxThreshold;
			public float m_straightDriveMinThreshold;
			
			public float m_sweetSpotMaxThreshold;
			public float m_sweetSpotMinThreshold;
			
			public float m_popFlyMaxThreshold;
			public float m_popFlyMinThreshold;
			
			/// <summary>
			/// HitBall passes the two ends of the hit zone to Remap as plus and minus this value,
			/// so early and late contacts yaw in opposite directions.
			/// </summary>
			public float m_maxHitYaw;
			
			/// <summary>
			/// Seconds counted from the first collision until Reset runs.
			/// </summary>
			public float m_resetOnCollideTime;

			/// <summary>
			/// True gives the right half of the screen to the reticule and the left half to the
			/// swipe; false swaps them, and PrintLabel names the halves to match.
			/// </summary>
			public bool m_rightSideReticule = true;
			
			// this will store the assests required to run the batting mini game
			public Transform m_ballShadowTransform;
			public ParticleEmitter m_smokeParticle;

			public UILabel m_timingFeedback;
			public UILabel m_distanceFeedback;
			public UILabel m_hitFeedback;
			public UILabel m_pointsFeedback;
			public UILabel m_multipliarFeedback;
			public UILabel m_leftSideLabel;
			public UILabel m_rightSideLabel;
				 
			public GameObject m_strikeZone;
			
			public GameObject m_topRightHorizontalZone;
			public GameObject m_topRightVerticalZone;
			
			public GameObject m_topLeftHorizontalZone;
			public GameObject m_topLeftVerticalZone;
			
			public GameObject m_bottomRightHorizontalZone;
			public GameObject m_bottomRightVerticalZone;
			
			public GameObject m_bottomLeftHorizontalZone;
			public GameObject m_bottomLeftVerticalZone;

			public GameObject m_ball;
			public GameObject m_hitTarget;
			public GameObject m_batter;
			public GameObject m_reticule;
			public GameObject m_reticuleInvisible;
			
			/// <summary>
			/// Start overwrites both from the thresholds above, so inspector values here do not
			/// survive.
			/// </summary>
			public float m_hitZoneMinDistance;
			public float m_hitZoneMaxDistance;
			
			/// <summary>
			/// This class only reads m_yaw, in SwingFeedback, and never writes it.
			/// </summary>
			public float m_yaw;
			/// <summary>
			/// Written at most once per round, guarded by m_hitCoorSend, from the swipe angle.
			/// </summary>
			public float m_hitCoor;

			public bool m_swinged;
			public bool m_swingIsHit;
			public bool m_forceAppliedToBall;
			public bool m_ballHit;
			public bool m_hitCoorSend;

			/// <summary>
			/// Claim flags for the two fingers: Enter means a finger owns the reticule or the
			/// swipe, and Exit means that finger has lifted. Reset clears all four.
			/// </summary>
			public bool m_gotReticuleEnterAreaBool;
			public bool m_gotReticuleExitAreaBool;
			public bool m_gotSwipeEnterAreaBool;
			public bool m_gotSwipeExitAreaBool;
			public bool m_canPitchTheBall;
			
			public Camera camera1;
		}
		
		public Tweakables tweakables;

		/// <summary>
		/// Makes the first movement frame after a claim use a zero delta, so the reticule does not
		/// jump by the distance from wherever m_oldPos was left.
		/// </summary>
		private bool m_firstUserInput = true;
		
		private bool m_bIsHit;
		private bool m_bIsThrown;
		private bool m_bReset;
	
		private bool m_bIsSwinging;
		private bool m_missSwinging;
		private bool m_leftToRightSwipe = true;

		private bool m_touched;
		private bool m_touching;

		/// <summary>
		/// Score multiplier; it keeps growing only while every round hits the target, and Reset
		/// drops it back to 1 after a round that misses.
		/// </summary>
		private int m_consecutiveHit = 1;
		private bool m_targetHit;
		
		private bool m_timeSet;

		private Vector3 m_vStartPos;

		private Vector3 m_vFastballForceFirstInput;

		private float m_bElapsedResetTime;

		private float m_hitPoint;
		private float m_hitDistance;
		
		private Vector3 m_tempPos;
		
		private Vector3 m_mousePosition;
		private Vector3 m_reticulePosition;
		
		private Vector3 m_enterSwingHitArea;
		private Vector3 m_exitSwingHitArea;

		private float m_swingTime;
		private float m_enterSwingHitTime;
		private float m_exitSwingHitTime;

		private Vector3 m_swingPosition;

		private Vector3 m_deltaPos;
		
		private Vector3 m_oldPos;
		private Vector3 m_zeroVector;	

		private Vector3 m_reticuleVector;

		private Vector3 m_reticuleTempVector;

		private Vector3 m_reticuleInvisibleTempVector;
		
		private Vector3 m_reticuleOriginalLocalVector;

		private Vector3 m_userVect;
		private Vector3 m_hitTargetVect;

		/// <summary>
		/// Furthest ball distance seen during this swing, truncated to whole units for the label.
		/// </summary>
		private int m_maxDistance;

		private int m_points;
		
		/// <summary>
		/// Touch indices shift when other fingers lift, so the finger IDs are stored and mapped
		/// back to current indices every frame.
		/// </summary>
		private int m_reticuleTouchPosition;
		private int m_reticuleTouchID;
		private int m_swingTouchPosition;
		private int m_swingTouchFingerID;

		PlayerAnimationWithReticuleAndSwipe playerAnim;
		
		/// <summary>
		/// Must run before Reset, because Reset uses playerAnim and the saved reticule local
		/// position, which are both set here.
		/// </summary>
		void Start()
		{
			playerAnim = tweakables.m_batter.GetComponent<PlayerAnimationWithReticuleAndSwipe>();

			m_vStartPos = transform.position;
			
			tweakables.m_hitZoneMinDistance = tweakables.m_hitZoneMinThreshold * m_vStartPos.z;
			tweakables.m_hitZoneMaxDistance = tweakables.m_hitZoneMaxThreshold * m_vStartPos.z;
			
			m_zeroVector.Set(0.0f, 0.0f, 0.0f);		
			m_oldPos.Set(0.0f, 0.0f, 0.0f);
			m_userVect.z = 0.0f;
			
			NGUITools.SetActive(tweakables.m_hitTarget, true);

			m_reticuleOriginalLocalVector = tweakables.m_reticule.transform.localPosition;

			m_reticuleTempVector = tweakables.m_reticule.transform.position;
			// The Reset call at the end of Start moves the target again, with an x from -50 to 49
			// from the integer overload of Random.Range.
			m_hitTargetVect.x = Random.Range(-20, 20);
			m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
			m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
			tweakables.m_hitTarget.transform.position = m_hitTargetVect;

			
			// Reticule alpha drops by 0.6, the zone bars get 0.2 back from that, and the invisible
			// reticule goes to 0; its alpha does not affect its collider, so it still receives
			// trigger contacts.
			Color temp = tweakables.m_reticule.renderer.material.color;
			temp.a -= 0.6f;
			tweakables.m_reticule.renderer.material.color = temp;
			
			temp.a += 0.2f;
			tweakables.m_topRightHorizontalZone.renderer.material.color = temp;
			tweakables.m_topRightVerticalZone.renderer.material.color = temp;
			
			tweakables.m_topLeftHorizontalZone.renderer.material.color = temp;
			tweakables.m_topLeftVerticalZone.renderer.material.color = temp;
			
			tweakables.m_bottomRightHorizontalZone.renderer.material.color = temp;
			tweakables.m_bottomRightVerticalZone.renderer.material.color = temp;
			
			tweakables.m_bottomLeftHorizontalZone.renderer.material.color = temp;
			tweakables.m_bottomLeftVerticalZone.renderer.material.color = temp;
			
			temp.a = 0.0f;
			tweakables.m_reticuleInvisible.renderer.material.color = temp;
			
			// OnDestroy removes these four handlers; without that, the static events would keep
			// calling into a destroyed component.
			GameEventManager.Swing += Swing;
			GameEventManager.ThrowBall += ThrowBall;
			GameEventManager.CanThrowBall += CanThrowBall;
			GameEventManager.CanSwing += CanSwing;
			
			Reset();
		}
		
		void OnDestroy()
		{
			GameEventManager.Swing -= Swing;
			GameEventManager.ThrowBall -= ThrowBall;
			GameEventManager.CanThrowBall -= CanThrowBall;
			GameEventManager.CanSwing -= CanSwing;
		}
		
		void Update()
		{			
			// Any touch marks the ball as pitchable. m_touched only turns true when the reticule
			// was already claimed before this frame, so movement starts one frame after the claim,
			// once the depth below has been set.
			if (Input.touchCount > 0)
			{	
				tweakables.m_canPitchTheBall = true;
				
				if (tweakables.m_gotReticuleEnterAreaBool)
				{
					m_touched = true;
				}
				
				m_touching = true;
			}
		
			else
			{
				m_touching = false;
			}
			
			// A lifted reticule finger frees the claim, and m_firstUserInput makes the next claim
			// start with a zero delta. The Exit flag stays true until a new claim clears it.
			if (tweakables.m_gotReticuleExitAreaBool)
			{
				tweakables.m_gotReticuleEnterAreaBool = false;
				m_touched = false;
				m_firstUserInput = true;
			}
			
			
			if (m_touching)
			{
			
				// With nothing claimed, touch 0 takes whichever role belongs to its half.
				// Screen.width / 2 is integer division, and x equal to it counts as the right
				// half.
				if ((tweakables.m_gotReticuleEnterAreaBool == false) && (tweakables.m_gotSwipeEnterAreaBool == false))
				{
					if (tweakables.m_rightSideReticule)
					{
						if (Input.GetTouch(0).position.x >= Screen.width / 2)
						{
							if(tweakables.m_gotReticuleEnterAreaBool == false)
							{
							 	m_reticulePosition = Input.GetTouch(0).position;
								m_reticuleTouchID = Input.GetTouch(0).fingerId;

								tweakables.m_gotReticuleEnterAreaBool = true;
								tweakables.m_gotReticuleExitAreaBool = false;
							}
						}
						
						else
						{
							if (tweakables.m_gotSwipeEnterAreaBool == false)
							{
								m_enterSwingHitArea = Input.GetTouch(0).position;
								m_swingTouchFingerID = Input.GetTouch(0).fingerId;

								tweakables.m_gotSwipeEnterAreaBool = true;
								
								m_enterSwingHitTime = Time.time;
							}
						}
					}
					
					else
					{
						if (Input.GetTouch(0).position.x < Screen.width / 2)
						{
							if(tweakables.m_gotReticuleEnterAreaBool == false)
							{
							 	m_reticulePosition = Input.GetTouch(0).position;
								m_reticuleTouchID = Input.GetTouch(0).fingerId;

								tweakables.m_gotReticuleEnterAreaBool = true;
								tweakables.m_gotReticuleExitAreaBool = false;
							}
						}
						
						else
						{
							if (tweakables.m_gotSwipeEnterAreaBool == false)
							{
								m_enterSwingHitArea = Input.GetTouch(0).position;
								m_swingTouchFingerID = Input.GetTouch(0).fingerId;
								
								tweakables.m_gotSwipeEnterAreaBool = true;
								
								m_enterSwingHitTime = Time.time;
							}
						}
					}
				}
				
				else if ((tweakables.m_gotReticuleEnterAreaBool == true) && (tweakables.m_gotSwipeEnterAreaBool == false) && (Input.touchCount > 1))
				{
					// The reticule is already held and a second finger is down: touch 1 becomes
					// the swipe only if it lands on the swipe half, and a second finger on the
					// reticule half is ignored.
					if (tweakables.m_rightSideReticule)
					{
						if (Input.GetTouch(1).position.x >= Screen.width / 2)
						{
							
						}
						
						else
						{
								m_enterSwingHitArea = Input.GetTouch(1).position;
								m_swingTouchFingerID = Input.GetTouch(1).fingerId;
								
								tweakables.m_gotSwipeEnterAreaBool = true;
								
								m_enterSwingHitTime = Time.time;
						}
					}
					
					else
					{
						if (Input.GetTouch(1).position.x < Screen.width / 2)
						{
							
						}
						
						else
						{
								m_enterSwingHitArea = Input.GetTouch(1).position;
								m_swingTouchFingerID = Input.GetTouch(1).fingerId;
								
								tweakables.m_gotSwipeEnterAreaBool = true;
								
								m_enterSwingHitTime = Time.time;
						}
					}
				}
				
				else if ((tweakables.m_gotSwipeEnterAreaBool == true) && (tweakables.m_gotReticuleEnterAreaBool == false) && (Input.touchCount > 1))
				{
					// Mirror of the case above: the swipe is held, and touch 1 claims the reticule
					// only on the reticule half.
					if (tweakables.m_rightSideReticule)
					{
						if (Input.GetTouch(1).position.x >= Screen.width / 2)
						{
							m_reticulePosition = Input.GetTouch(1).position;
							m_reticuleTouchID = Input.GetTouch(1).fingerId;
							
							tweakables.m_gotReticuleEnterAreaBool = true;
							tweakables.m_gotReticuleExitAreaBool = false;
						}
						
						else
						{
							
						}
					}
					
					else
					{
						if (Input.GetTouch(1).position.x < Screen.width / 2)
						{
							m_reticulePosition = Input.GetTouch(1).position;
							m_reticuleTouchID = Input.GetTouch(1).fingerId;
							
							tweakables.m_gotReticuleEnterAreaBool = true;
							tweakables.m_gotReticuleExitAreaBool = false;
						}
						
						else
						{
							
						}
					}
				}
				
				else if ((tweakables.m_gotReticuleExitAreaBool == true) && (tweakables.m_gotSwipeEnterAreaBool == false))
				{
					if (tweakables.m_rightSideReticule)
					{
						if (Input.GetTouch(0).position.x >= Screen.width / 2)
						{
							
						}
						
						else
						{
							if (tweakables.m_gotSwipeEnterAreaBool == false)
							{
								m_enterSwingHitArea = Input.GetTouch(0).position;
								m_swingTouchFingerID = Input.GetTouch(0).fingerId;
								
								tweakables.m_gotSwipeEnterAreaBool = true;
								
								m_enterSwingHitTime = Time.time;
							}
						}
					}
					
					else
					{
						if (Input.GetTouch(1).position.x < Screen.width / 2)
						{
						}
						
						else
						{
							if (tweakables.m_gotSwipeEnterAreaBool == false)
							{
								m_enterSwingHitArea = Input.GetTouch(0).position;
								m_swingTouchFingerID = Input.GetTouch(0).fingerId;
								
								tweakables.m_gotSwipeEnterAreaBool = true;
								
								m_enterSwingHitTime = Time.time;
							}
						}
					}
				}
				
				
				
				// Converts the stored finger IDs to this frame's touch indices. If an ID is no
				// longer present, the index from an earlier frame is kept.
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (m_reticuleTouchID == Input.GetTouch(i).fingerId)
					{
						m_reticuleTouchPosition = i;
					}
					
					if (m_swingTouchFingerID == Input.GetTouch(i).fingerId)
					{
						m_swingTouchPosition = i;
					}	
				}
				
				if ((tweakables.m_gotReticuleEnterAreaBool == true) && (tweakables.m_gotReticuleExitAreaBool == false))
				{
					if ((Input.GetTouch(m_reticuleTouchPosition).phase == TouchPhase.Ended) || (Input.GetTouch(m_reticuleTouchPosition).phase == TouchPhase.Canceled))
					{
						tweakables.m_gotReticuleExitAreaBool = true;
					}
				}
				if ((tweakables.m_gotSwipeEnterAreaBool == true) && (tweakables.m_gotSwipeExitAreaBool == false))
				{
					// The release point and time of the swipe feed the swipe angle below and the
					// swipe speed in HitBall.
					if ((Input.GetTouch(m_swingTouchPosition).phase == TouchPhase.Ended) || (Input.GetTouch(m_swingTouchPosition).phase == TouchPhase.Canceled))
					{
						m_exitSwingHitArea = Input.GetTouch(m_swingTouchPosition).position;
						m_exitSwingHitTime = Time.time;
						
						tweakables.m_gotSwipeExitAreaBool = true;
					}
				}
				
				// The reticule only moves before a swing, because CanSwing turns false once Swing
				// runs. The delta uses m_reticulePosition as it was read at the end of the
				// previous frame.
				if ((m_touched == true) && (CanSwing()))
				{
					m_deltaPos.x = Camera.main.ScreenToWorldPoint(m_reticulePosition).x - m_oldPos.x;  
					m_deltaPos.y = Camera.main.ScreenToWorldPoint(m_reticulePosition).y - m_oldPos.y;  
					
					m_oldPos.x = Camera.main.ScreenToWorldPoint(m_reticulePosition).x;
					m_oldPos.y = Camera.main.ScreenToWorldPoint(m_reticulePosition).y;
					
					if (m_firstUserInput == false)
					{
						m_reticuleVector.x = m_deltaPos.x;
						m_reticuleVector.y = m_deltaPos.y;
					}
					
					else
					{
						m_reticuleVector.x = 0.0f;
						m_reticuleVector.y = 0.0f;
						
						m_firstUserInput = false;
					}
					
					// Each axis is clamped between two bars, allowing for the half-sizes of the
					// reticule and the bar. For example, reticule x 0, extent 0.5, bar extent 0.1,
					// bar at x 3 and delta 2.6 give 3.2 > 3, so x is set to 3 − 0.5 − 0.1 = 2.4.
					if (tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x <= tweakables.m_topRightVerticalZone.transform.position.x)
					{
						if (tweakables.m_reticule.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x >= tweakables.m_bottomLeftVerticalZone.transform.position.x)
						{
							m_reticuleTempVector.x = tweakables.m_reticule.transform.position.x;
							m_reticuleTempVector.x += m_reticuleVector.x;
						}
						
						else
						{
							m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
						}
					}
					
					else if (tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x > tweakables.m_topRightVerticalZone.transform.position.x)
					{
						m_reticuleTempVector.x = tweakables.m_topRightVerticalZone.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_topRightVerticalZone.renderer.bounds.extents.x;
					}
					
					else
					{
						m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
					}
						
					// Same clamp on y, using the horizontal bars.
					if (tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y <= tweakables.m_topRightHorizontalZone.transform.position.y)
					{
						if (tweakables.m_reticule.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y >= tweakables.m_bottomLeftHorizontalZone.transform.position.y)
						{
							m_reticuleTempVector.y = tweakables.m_reticule.transform.position.y;
							m_reticuleTempVector.y += m_reticuleVector.y;
						}
						
						else
						{
							m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
						}
					}
					
					else if (tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y > tweakables.m_topRightHorizontalZone.transform.position.y)
					{
						m_reticuleTempVector.y = tweakables.m_topRightHorizontalZone.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y;
					}
					
					else
					{
						m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
					}
					
					// The z of m_reticuleTempVector is never changed after Start, so the reticule
					// keeps the world z it had then.
					tweakables.m_reticule.transform.position = m_reticuleTempVector;
				}
			}
			
			// Runs every frame, touched or not, so the invisible reticule keeps following the
			// ball.
			ReticuleInvisible();
			
			if ((tweakables.m_gotReticuleEnterAreaBool == true) && (tweakables.m_gotReticuleExitAreaBool == false))
			{
				// GetTouch throws for an index that no longer exists, for example after fingers
				// lift. The catch treats that as the reticule finger being released.
				try
				{
					m_reticulePosition = Input.GetTouch(m_reticuleTouchPosition).position;
				}
				
				catch
				{
					tweakables.m_gotReticuleExitAreaBool = true;	
				}
					m_reticulePosition.z = tweakables.m_reticule.transform.position.z - Camera.main.transform.position.z;
			}
			
			if (tweakables.m_gotSwipeExitAreaBool == true)
			{
				// A swipe with no horizontal movement counts as left to right.
				if (m_exitSwingHitArea.x >= m_enterSwingHitArea.x)
				{
					m_leftToRightSwipe = true;
				}
				
				else
				{
					m_leftToRightSwipe = false;
				}
			}
			
			
			if ((tweakables.m_gotSwipeExitAreaBool == true) 
			&& (tweakables.m_hitCoorSend == false)) 
			{
				if (m_leftToRightSwipe)
				{
					// Atan2 gives the swipe angle in degrees in (−180, 180]. A left-to-right swipe
					// always falls in [−90, 90], the source range given to Remap.
					tweakables.m_hitCoor = Utilities.Remap(Mathf.Atan2(m_exitSwingHitArea.y - m_enterSwingHitArea.y, 
					m_exitSwingHitArea.x - m_enterSwingHitArea.x) * 
					180 / Mathf.PI, -90.0f, 90.0f, 
					tweakables.m_grounderMaxThreshold, tweakables.m_popFlyMinThreshold);
				}
				
				else
				{
					// A right-to-left swipe is mirrored into [−90, 90] so direction does not
					// matter: 150° becomes 30° and −150° becomes −30°, the same as the matching
					// left-to-right swipes.
					if (Mathf.Atan2(m_exitSwingHitArea.y - m_enterSwingHitArea.y, 
					m_exitSwingHitArea.x - m_enterSwingHitArea.x) * 180 / Mathf.PI >= 0)
					{
						tweakables.m_hitCoor = Utilities.Remap(180 - Mathf.Atan2(m_exitSwingHitArea.y - m_enterSwingHitArea.y, 
						m_exitSwingHitArea.x - m_enterSwingHitArea.x) * 
						180 / Mathf.PI, -90.0f, 90.0f, 
						tweakables.m_grounderMaxThreshold, tweakables.m_popFlyMinThreshold);
					}
					
					else
					{
						tweakables.m_hitCoor = Utilities.Remap(-180 - Mathf.Atan2(m_exitSwingHitArea.y - m_enterSwingHitArea.y, 
						m_exitSwingHitArea.x - m_enterSwingHitArea.x) * 
						180 / Mathf.PI, -90.0f, 90.0f, 
						tweakables.m_grounderMaxThreshold, tweakables.m_popFlyMinThreshold);
					}
				}
				
				tweakables.m_hitCoorSend = true;
			}

			PrintLabel();
			SwingFeedback(tweakables.m_yaw);

		
		if (tweakables.m_swinged == true && m_timeSet == false)
		{
			// Records the first frame in which m_swinged is seen true, and m_timeSet keeps later
			// frames from moving it.
			m_swingTime = Time.time;
			m_timeSet = true;
		}
		
		// Half a second after the swing, the reticule and the strike zone are hidden until Reset
		// turns them back on.
		if ((m_swingTime + 0.5) < Time.time && tweakables.m_swinged == true)
		{
			NGUITools.SetActive(tweakables.m_reticule, false);
			NGUITools.SetActive(tweakables.m_strikeZone, false);
		}
		
		if (m_bIsSwinging == true && m_missSwinging == false)
		{
			// The int cast truncates, so a distance of 42.7 shows as 42.
			if (m_maxDistance < Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z))
			{	
				m_maxDistance = (int)Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z);
			}
			
			tweakables.m_distanceFeedback.text = m_maxDistance.ToString() + " f";
		}

		// Rotation shadow
		tweakables.m_ballShadowTransform.rotation = Quaternion.Euler(90, 0, 0);
			
		// While a reset is pending, the else branch cannot call HitBall.
		if (m_bReset)
		{
			// Timeout overall reset
			m_bElapsedResetTime += Time.deltaTime;
			if (m_bElapsedResetTime >= tweakables.m_resetOnCollideTime)
			{
				Reset();
			}
		}
		
		else if (m_bIsThrown && !m_bIsHit && m_bIsSwinging && m_missSwinging == false)
		{
			// Contact happens on the first frame the ball's z drops below the hit zone's near
			// distance: with start z 60 and threshold 0.1, that is below 6.
			if (transform.position.z < tweakables.m_hitZoneMinDistance)
			{
				HitBall(m_hitPoint, m_hitDistance);
			}
		}
	}
		
		/// <summary>
		/// Registered as the CanThrowBall handler; true until ThrowBall runs, and false again only
		/// after Reset.
		/// </summary>
		private bool CanThrowBall()
		{
			return !m_bIsThrown;
		}

		/// <summary>
		/// Also gates reticule movement in Update, so the reticule freezes once a swing is
		/// registered.
		/// </summary>
		public bool CanSwing()
		{
			return !m_bIsSwinging;
		}
		
		/// <summary>
		/// Does nothing while a ball is already in flight. VelocityChange adds the force directly
		/// as velocity, ignoring mass, to a body that Reset left asleep at the start position.
		/// </summary>
		private void ThrowBall()
		{
			if (!m_bIsThrown && tweakables.m_ball != null)
			{
				m_bIsThrown = true;
				
				transform.position = m_vStartPos;
				rigidbody.AddForce(tweakables.m_vFastballForce, ForceMode.VelocityChange);
			}
		}
		
		/// <summary>
		/// A distance outside the hit zone marks a miss but still counts as swinging, so the ball
		/// is never hit and the reticule stays frozen. With a zone of 6 to 18, a distance of 20 is
		/// a miss.
		/// </summary>
		private void Swing(float hitPoint, float distance)
		{
			if (distance > tweakables.m_hitZoneMaxDistance || distance < tweakables.m_hitZoneMinDistance)
			{
				m_missSwinging = true;
			}
			
			m_bIsSwinging = true;
			
			m_hitPoint = hitPoint;
			m_hitDistance = distance;
		}
		
		/// <summary>
		/// Called once per round from Update, because m_bIsHit blocks later calls until Reset.
		/// </summary>
		private void HitBall(float hitPoint, float distance)
		{
			m_bIsHit = true;
			
			float hitYaw = Utilities.Remap(distance, tweakables.m_hitZoneMinDistance, tweakables.m_hitZoneMaxDistance, tweakables.m_maxHitYaw, -tweakables.m_maxHitYaw);
			float hitPitch = 0;
			// These defaults, pitch 0 and magnitude 100, apply when hitPoint falls in none of the
			// four bands.
			float hitMagnitude = 100;
			
			TimingFeedback(hitYaw);
			
			Vector3 initialDirection = new Vector3(0,0,1);
			
			if (hitPoint >= tweakables.m_grounderMinThreshold && hitPoint < tweakables.m_grounderMaxThreshold)
			{
				hitPitch = tweakables.m_grounderPitch;
				hitMagnitude = tweakables.m_grounderMagnitude;
			}
			
			else if (hitPoint >= tweakables.m_straightDriveMinThreshold && hitPoint < tweakables.m_straightDriveMaxThreshold)
			{
				hitPitch = tweakables.m_straighDrivePitch;
				hitMagnitude = tweakables.m_straighDriveMagnitude;
			}
			
			else if (hitPoint >= tweakables.m_sweetSpotMinThreshold && hitPoint < tweakables.m_sweetSpotMaxThreshold)
			{
				hitPitch = tweakables.m_sweetSpotPitch;
				hitMagnitude = tweakables.m_sweetSpotMagnitude;
				
				// Only a sweet-spot hit turns on the smoke emitter, and Reset turns it off.
				tweakables.m_smokeParticle.particleEmitter.enabled = true;
			}
			
			else if (hitPoint >= tweakables.m_popFlyMinThreshold && hitPoint < tweakables.m_popFlyMaxThreshold)
			{
				hitPitch = tweakables.m_popFlyPitch;
				hitMagnitude = tweakables.m_popFlyMagnitude;
			}
			
			// Swing has already marked any distance above the maximum as a miss, so only a
			// distance exactly equal to the maximum gets here without a new velocity. The
			// direction starts along +z, and in Unity a positive pitch tilts it toward −y.
			if (distance < tweakables.m_hitZoneMaxDistance)
			{
				// Speed is the shot magnitude plus the swipe speed in pixels per second divided by
				// 200. A 400 px swipe over 0.2 s is 2000 px/s, which adds 10; a swipe seen in one
				// frame counts as lasting that frame. The velocity is set directly, so it replaces
				// the pitch velocity.
				initialDirection = (hitMagnitude + (Vector3.Distance(m_enterSwingHitArea, m_exitSwingHitArea) / Mathf.Max(m_exitSwingHitTime - m_enterSwingHitTime, Time.deltaTime) / 200)) * (Quaternion.Euler(hitPitch, hitYaw, 0.0f) * initialDirection);
				
				rigidbody.velocity = initialDirection;
			}
		}
		

		
		void OnTriggerEnter(Collider collider)
		{
			// Matching is by GameObject name, so renaming the invisible reticule stops m_ballHit
			// from ever being set.
			if (collider.gameObject.name == "ReticuleInvisible")
			{
				tweakables.m_ballHit = true;
			}
		}
		
		void OnCollisionEnter(Collision collision)
		{
			if (collision.gameObject.name == "HitTarget")
			{
				m_targetHit = true;
				
				NGUITools.SetActive(tweakables.m_hitTarget, false);
				
				// The first target hit adds 1000 at multiplier 1 and the label shows "x 1". A hit
				// in the next round adds 2000.
				m_points += 1000 * m_consecutiveHit;
				tweakables.m_pointsFeedback.text = m_points.ToString();
				
				m_consecutiveHit++;
				tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			}
			
			// The guard stops later bounces from restarting the reset timer.
			if (m_bReset == false)
			{
				m_bReset = true;
				m_bElapsedResetTime = 0.0f;
			}
			
			
		}
		
		/// <summary>
		/// Copies the reticule's clamped x and y onto the invisible reticule. Its z follows the
		/// ball while the ball is inside the hit zone, so the trigger fires only when the aim lines
		/// up with the ball.
		/// </summary>
		private void ReticuleInvisible()
		{
			m_reticuleInvisibleTempVector = m_reticuleTempVector;
			
			// m_userVect.z is only ever set to 0 here, so these are plain ball z tests. With a
			// zone of 6 to 18, the z follows the ball while the ball's z is between 6 and 19.8.
			if (tweakables.m_ball.transform.position.z - m_userVect.z < tweakables.m_hitZoneMaxDistance * 1.1)
			{
				if (tweakables.m_ball.transform.position.z - m_userVect.z > tweakables.m_hitZoneMinDistance)
				{
					m_reticuleInvisibleTempVector.z = tweakables.m_ball.transform.position.z;
				}
				
				else
				{
					// Outside the zone, the invisible reticule's own local z is written back as
					// its world z.
					m_reticuleInvisibleTempVector.z = tweakables.m_reticuleInvisible.transform.localPosition.z;
				}
			}
			
			else
			{
				m_reticuleInvisibleTempVector.z = tweakables.m_reticuleInvisible.transform.localPosition.z;
			}
			
			tweakables.m_reticuleInvisible.transform.position = m_reticuleInvisibleTempVector;
		}
		
		private void TimingFeedback(float yaw)
		{
			tweakables.m_timingFeedback.enabled = true;
			
			// |yaw| up to 25 is perfect and strictly between 25 and 45 is good; exactly 45 or
			// beyond is bad, so a yaw of −30 is good.
			if (yaw >= -25 && yaw <= 25)
			{
				tweakables.m_timingFeedback.color = Color.green;
				tweakables.m_timingFeedback.text = "Perfect Timing";
			}
			
			else if ((yaw > -45 && yaw < -25) || (yaw < 45 && yaw > 25))
			{
				tweakables.m_timingFeedback.color = Color.yellow;
				tweakables.m_timingFeedback.text = "Good Timing";
			}
			
			else
			{
				tweakables.m_timingFeedback.color = Color.red;
				tweakables.m_timingFeedback.text = "Bad Timing";
			}
		}
		
		/// <summary>
		/// Tests are in this order: m_yaw above the zone maximum, then below the zone minimum, then
		/// no trigger contact. The label is cleared only when none of them apply.
		/// </summary>
		private void SwingFeedback(float yaw)
		{
			if (tweakables.m_swinged == true)
			{
				tweakables.m_hitFeedback.enabled = true;
				
				if (yaw > tweakables.m_hitZoneMaxDistance)
				{
					tweakables.m_hitFeedback.text = "Early Swing";
				}
				
				else if (yaw < tweakables.m_hitZoneMinDistance)
				{
					tweakables.m_hitFeedback.text = "Late Swing";
				}
				
				else if (tweakables.m_ballHit == false)
				{
					tweakables.m_hitFeedback.text = "Aim For The Ball";
				}
				
				else
				{
					tweakables.m_hitFeedback.text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Rewrites both labels every frame from m_rightSideReticule, so changing that flag at run
		/// time takes effect at once.
		/// </summary>
		private void PrintLabel()
		{
			if (tweakables.m_rightSideReticule)
			{
				tweakables.m_leftSideLabel.text = "Swipe";
				tweakables.m_rightSideLabel.text = "Reticule";
			}
			
			else
			{
				tweakables.m_leftSideLabel.text = "Reticule";
				tweakables.m_rightSideLabel.text = "Swipe";
			}
		}

		/// <summary>
		/// Also reached from Start, so the first round starts from the same state as every later
		/// one.
		/// </summary>
		public void Reset()
		{
			playerAnim.Reset();
			
			m_bIsHit = false;
			m_bReset = false;
			m_bIsThrown = false;
			m_bIsSwinging = false;
			m_missSwinging = false;
			
			m_hitPoint = 0.0f;
			m_hitDistance = 0.0f;
			
			NGUITools.SetActive(tweakables.m_hitTarget, true);
			m_hitTargetVect.x = Random.Range(-50, 50);
			m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
			m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
			tweakables.m_hitTarget.transform.position = m_hitTargetVect;

			tweakables.m_reticule.transform.localPosition = m_reticuleOriginalLocalVector;
			
			m_maxDistance = 0;
			
			// m_targetHit is still this round's value here, and it is cleared further down, so the
			// multiplier carries over only from a round that hit the target.
			if (m_targetHit == false)
			{
				m_consecutiveHit = 1;
			}
			
			tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			
			m_bElapsedResetTime = 0.0f;
			
			m_reticuleVector.Set(0.0f, 0.0f, 0.0f);
			m_oldPos.y = 0.0f;
			
			tweakables.m_swinged = false;
			tweakables.m_swingIsHit = false;
			tweakables.m_forceAppliedToBall = false;
			tweakables.m_timingFeedback.enabled = false;
			tweakables.m_hitFeedback.enabled = false;
			m_firstUserInput = true;
			m_targetHit = false;
			
			m_touched = false;
			tweakables.m_ballHit = false;
			
			NGUITools.SetActive(tweakables.m_reticule, true);
			
			m_timeSet = false;
			
			NGUITools.SetActive(tweakables.m_strikeZone, true);
			
			tweakables.m_gotSwipeEnterAreaBool = false;
			tweakables.m_gotSwipeExitAreaBool = false;
			
			tweakables.m_gotReticuleEnterAreaBool = false;
			tweakables.m_gotReticuleExitAreaBool = false;
			
			tweakables.m_hitCoorSend = false;
			tweakables.m_canPitchTheBall = false;
			
			m_enterSwingHitArea.y = Screen.height / 2;
			m_exitSwingHitArea.y = Screen.height / 2;

			transform.position = m_vStartPos;

			transform.rotation = Quaternion.identity;

			tweakables.m_smokeParticle.particleEmitter.enabled = false;

			// Sleep stops the body until ThrowBall applies its force, so the ball rests at the
			// start position without rotation.
			rigidbody.Sleep();
		}
}
}
