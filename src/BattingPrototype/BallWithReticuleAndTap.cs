/*
 * Runs one pitch of a touch batting prototype: it launches this object's rigidbody toward the
 * batter and lets one touch drag a reticule that is clamped between eight zone objects. When a
 * swing has been reported, it sends the ball off with a velocity whose yaw depends on swing
 * distance and whose pitch and speed depend on the band the hit point falls in. GameEventManager
 * events feed ThrowBall and Swing, which set flags that Update reads each frame. Update assigns
 * touches by screen half, moves the reticule, calls HitBall once the ball passes the hit zone, and
 * runs a timer, started by the first collision, that ends in Reset. Start must run before Reset
 * because it caches the batter animation and the start position.
 */
using UnityEngine;


namespace BattingPrototype
{
	public class BallWithReticuleAndTap : MonoBehaviour
	{
		/// <summary>
		/// Inspector settings and scene references, plus runtime flags (swing, hit and touch-claim
		/// bools) that this class both reads and writes, so these fields act as shared per-pitch
		/// state, not only as configuration.
		/// </summary>
		[System.Serializable]
		public class Tweakables
		{
			/// <summary>
			/// When true, touches with x &gt;= Screen.width/2 steer the reticule and left-half
			/// touches start the swing; when false the halves swap, and PrintLabel swaps the labels
			/// to match.
			/// </summary>
			public bool m_rightSideReticule = true;
			
			public Vector3 m_vFastballForce;

			/// <summary>
			/// Each pitch/magnitude pair is picked in HitBall by the band the hit point falls in;
			/// pitch is in degrees because it goes to Quaternion.Euler.
			/// </summary>
			public float m_grounderPitch;
			public float m_grounderMagnitude;
		
			public float m_straighDrivePitch;
			public float m_straighDriveMagnitude;
		
			public float m_sweetSpotPitch;
			public float m_sweetSpotMagnitude;

			public float m_popFlyPitch;
			public float m_popFlyMagnitude;

			/// <summary>
			/// Start multiplies these by the start z to get the hit-zone distances; with start z 18
			/// and thresholds 0.1 and 0.3 the zone spans 1.8 to 5.4.
			/// </summary>
			public float m_hitZoneMinThreshold;
			public float m_hitZoneMaxThreshold;

			/// <summary>
			/// Bands are half-open [min, max) and are tested grounder, straight drive, sweet spot,
			/// pop fly; the first match wins, and a hit point in no band keeps pitch 0 and
			/// magnitude 100.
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
			/// HitBall passes +m_maxHitYaw against the minimum distance and -m_maxHitYaw against
			/// the maximum when it remaps distance to yaw.
			/// </summary>
			public float m_maxHitYaw;
			/// <summary>
			/// Seconds, counted with Time.deltaTime, between the first collision of a pitch and the
			/// automatic Reset.
			/// </summary>
			public float m_resetOnCollideTime;

			/// <summary>
			/// Overwritten in Start from the thresholds, so inspector values here have no effect.
			/// </summary>
			public float m_hitZoneMinDistance;
			public float m_hitZoneMaxDistance;

			/// <summary>
			/// Read every frame by SwingFeedback; this class never assigns it.
			/// </summary>
			public float m_yaw;
			public float m_hitCoor;
			
			/// <summary>
			/// m_swinged is only read and cleared here; once it is seen true, Update hides the
			/// reticule and strike zone half a second later.
			/// </summary>
			public bool m_swinged;
			public bool m_swingIsHit;
			public bool m_forceAppliedToBall;
			public bool m_ballHit;
			public bool m_hitCoorSend;
			/// <summary>
			/// The enter bools mark that a finger has been claimed for the reticule or the swing; a
			/// claim blocks reassignment until the exit flag or Reset releases it.
			/// </summary>
			public bool m_gotReticuleEnterAreaBool;
			public bool m_gotReticuleExitAreaBool;
			public bool m_gotSwipeEnterAreaBool;

			public bool m_canPitchTheBall;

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
			public Camera camera1;
		}

		public Tweakables tweakables;
		/// <summary>
		/// Fetched from the batter in Start; Reset calls into it, so Reset cannot run before Start.
		/// </summary>
		PlayerAnimationWithReticuleAndTap playerAnim;

		/// <summary>
		/// Per-pitch progression: thrown, then swinging (possibly flagged as a miss), then hit,
		/// then the reset timer; all are cleared by Reset.
		/// </summary>
		bool m_bIsHit = false;
		bool m_bIsThrown = false;
		bool m_bReset = false;
		bool m_bIsSwinging = false;
		bool m_missSwinging = false;
		/// <summary>
		/// Makes the first frame of a drag move the reticule by zero, because m_oldPos still holds
		/// the previous drag's last point.
		/// </summary>
		bool m_firstUserInput = true;
		bool m_touched = false;
		bool m_touching = false;
		bool m_targetHit = false;
		bool m_timeSet = false;

		/// <summary>
		/// Scoring multiplier: a target hit adds 1000 × this value while the label shows this value
		/// minus one, so the first hit scores 1000 and shows x 1, and the next consecutive hit
		/// scores 2000 and shows x 2.
		/// </summary>
		int m_consecutiveHit = 1;
		int m_maxDistance = 0;
		int m_points = 0;
		/// <summary>
		/// Indices into the current Input touches, refreshed from the saved finger ids each frame,
		/// because indices shift when other fingers lift.
		/// </summary>
		int m_reticuleTouchPosition = 0;
		int m_reticuleTouchID = 0;
		int m_swingTouchPosition = 0;
		int m_swingTouchFingerID = 0;
		
		float m_bElapsedResetTime = 0.0f;
		float m_hitPoint;
		float m_hitDistance;
		float m_swingTime;
		
		Vector3 m_vStartPos;
		Vector3 m_vFastballForceFirstInput;
		Vector3 m_tempPos;
		Vector3 m_mousePosition;
		Vector3 m_reticulePosition;
		Vector3 m_enterSwingHitArea;
		Vector3 m_exitSwingHitArea;
		Vector3 m_swingPosition;
		
		Vector3 m_deltaPos;
		Vector3 m_oldPos;
		Vector3 m_zeroVector;

		Vector3 m_reticuleVector;
		Vector3 m_reticuleTempVector;
		Vector3 m_reticuleInvisibleTempVector;
		
		Vector3 m_reticuleOriginalLocalVector;
		/// <summary>
		/// Only z is used, as the reference plane for the ball-distance measurements; Start sets it
		/// to 0.
		/// </summary>
		Vector3 m_userVect;
		Vector3 m_hitTargetVect;
		


		void Start ()
		{
			playerAnim = tweakables.m_batter.GetComponent<PlayerAnimationWithReticuleAndTap>();

			m_vStartPos = transform.position;
			
			// Hit-zone distances scale with how far the ball starts along z.
			tweakables.m_hitZoneMinDistance = tweakables.m_hitZoneMinThreshold * m_vStartPos.z; 
			tweakables.m_hitZoneMaxDistance = tweakables.m_hitZoneMaxThreshold * m_vStartPos.z; 

			m_zeroVector.Set(0,0,0);
			m_oldPos.Set(0,0,0); 

		
			m_userVect.z = 0.0f;

			NGUITools.SetActive(tweakables.m_hitTarget,true);

			
			//retical 
			m_reticuleOriginalLocalVector = tweakables.m_reticule.transform.localPosition;
			// Base vector for clamped reticule moves; its z is never changed afterwards, so the
			// reticule stays at its starting depth.
			m_reticuleTempVector = tweakables.m_reticule.transform.position;
			
			//hit target
			m_hitTargetVect.x = Random.Range(-20,20);
			// Only x is randomised; Random.Range with ints excludes the maximum, giving -20 to 19.
			m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
			m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
			tweakables.m_hitTarget.transform.position = m_hitTargetVect;
 
			// Alpha arithmetic on a copy: with an original alpha of 1 the reticule ends at 0.4,
			// the eight zones at 0.6 and the invisible reticule at 0.
			Color c = tweakables.m_reticule.renderer.material.color;
			c.a -= 0.6f;
			tweakables.m_reticule.renderer.material.color = c;
			c.a += 0.2f;
			tweakables.m_topRightHorizontalZone.renderer.material.color = c;
			tweakables.m_topRightVerticalZone.renderer.material.color = c;
			tweakables.m_topLeftHorizontalZone.renderer.material.color = c;
			tweakables.m_topLeftVerticalZone.renderer.material.color = c;
			tweakables.m_bottomRightHorizontalZone.renderer.material.color = c;
			tweakables.m_bottomRightVerticalZone.renderer.material.color = c;
			tweakables.m_bottomLeftHorizontalZone.renderer.material.color = c;
			tweakables.m_bottomLeftVerticalZone.renderer.material.color = c;
			c.a = 0.0f;
			tweakables.m_reticuleInvisible.renderer.material.color = c;

			// OnDestroy removes the same four handlers.
			GameEventManager.Swing += Swing;
			GameEventManager.ThrowBall += ThrowBall;
			GameEventManager.CanThrowBall += CanThrowBall;
			GameEventManager.CanSwing += CanSwing;
			
			// Reset initialises every per-pitch field, reactivates the hit target and picks its x
			// again, from -50 to 49.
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
			
			// Any touch enables pitching; m_touched only turns true while a reticule finger is
			// claimed.
			if(Input.touchCount > 0)
			{
				tweakables.m_canPitchTheBall = true;
				
				if(tweakables.m_gotReticuleEnterAreaBool)
				{
					m_touched = true;
				}
				
				m_touching = true;
			}
			else
			{
				m_touching = false;
			}
			
			// Releasing the reticule claim also re-arms m_firstUserInput, so the next drag starts
			// with a zero move.
			if(tweakables.m_gotReticuleExitAreaBool)
			{
				tweakables.m_gotReticuleEnterAreaBool = false;
				m_touched = false;
				m_firstUserInput = true;
			}
			
			if(m_touching)
			{

				// Nothing is claimed yet: touch 0 goes to the reticule or the swing by screen
				// half, using integer division (width 1281 gives 640).
				if(!tweakables.m_gotReticuleEnterAreaBool && !tweakables.m_gotSwipeEnterAreaBool)
				{
					if(tweakables.m_rightSideReticule)
					{
						if(Input.GetTouch(0).position.x >= Screen.width/2)
						{
							if(!tweakables.m_gotReticuleEnterAreaBool)
							{
								m_reticulePosition = Input.GetTouch(0).position;
								m_reticuleTouchID = Input.GetTouch(0).fingerId;
								tweakables.m_gotReticuleEnterAreaBool = true;
								tweakables.m_gotReticuleExitAreaBool = false;;
							}
						}
						else
						{
							if(!tweakables.m_gotSwipeEnterAreaBool)
							{
								m_enterSwingHitArea = Input.GetTouch(0).position;
								m_swingTouchFingerID = Input.GetTouch(0).fingerId;
								tweakables.m_gotSwipeEnterAreaBool = true;
							}
						}
					}
					else
					{
						if(Input.GetTouch(0).position.x < Screen.width/2)
						{
							if(!tweakables.m_gotReticuleEnterAreaBool)
							{
								m_reticulePosition = Input.GetTouch(0).position;
								m_reticuleTouchID = Input.GetTouch(0).fingerId;
								tweakables.m_gotReticuleEnterAreaBool = true;
								tweakables.m_gotReticuleExitAreaBool = false;;
							}
						}
						else
						{
							if(!tweakables.m_gotSwipeEnterAreaBool)
							{
								m_enterSwingHitArea = Input.GetTouch(0).position;
								m_swingTouchFingerID = Input.GetTouch(0).fingerId;
								tweakables.m_gotSwipeEnterAreaBool = true;
							}
						}
					}
				}
				else if(tweakables.m_gotReticuleEnterAreaBool && !tweakables.m_gotSwipeEnterAreaBool && Input.touchCount > 1)
				{
					if(tweakables.m_rightSideReticule)
					{
						if(Input.GetTouch(1).position.x >= Screen.width/2)
						{

						}
						else
						{
							m_enterSwingHitArea = Input.GetTouch(1).position;
							m_swingTouchFingerID = Input.GetTouch(1).fingerId;
							tweakables.m_gotSwipeEnterAreaBool = true;
						}
					}
					else
					{
						if(Input.GetTouch(1).position.x < Screen.width/2)
						{
							
						}
						else
						{
							m_enterSwingHitArea = Input.GetTouch(1).position;
							m_swingTouchFingerID = Input.GetTouch(1).fingerId;
							tweakables.m_gotSwipeEnterAreaBool = true;
						}
					}
				}
				else if(tweakables.m_gotSwipeEnterAreaBool && !tweakables.m_gotReticuleEnterAreaBool && Input.touchCount > 1)
				{
					if(tweakables.m_rightSideReticule)
					{
						if(Input.GetTouch(1).position.x >= Screen.width/2)
						{
							m_reticulePosition = Input.GetTouch(1).position;
							m_reticuleTouchID = Input.GetTouch(1).fingerId;
							tweakables.m_gotReticuleEnterAreaBool = true;
							tweakables.m_gotReticuleExitAreaBool = false;;
						}
						else
						{
							
						}
					}
					else
					{
						if(Input.GetTouch(1).position.x < Screen.width/2)
						{
							m_reticulePosition = Input.GetTouch(1).position;
							m_reticuleTouchID = Input.GetTouch(1).fingerId;
							tweakables.m_gotReticuleEnterAreaBool = true;
							tweakables.m_gotReticuleExitAreaBool = false;;
						}
						else
						{
							
						}
					}
				}
				else if(tweakables.m_gotReticuleExitAreaBool && !tweakables.m_gotSwipeEnterAreaBool)
				{
					if(tweakables.m_rightSideReticule)
					{
						if(Input.GetTouch(0).position.x >= Screen.width/2)
						{
							
						}
						else
						{
							m_enterSwingHitArea = Input.GetTouch(0).position;
							m_swingTouchFingerID = Input.GetTouch(0).fingerId;
							tweakables.m_gotSwipeEnterAreaBool = true;
						}
					}
					else
					{
						if(Input.GetTouch(0).position.x < Screen.width/2)
						{
							
						}
						else
						{
							
							m_enterSwingHitArea = Input.GetTouch(0).position;
							m_swingTouchFingerID = Input.GetTouch(0).fingerId;
							tweakables.m_gotSwipeEnterAreaBool = true;
						}
					}
				}
				
				
				//acquire the reticule touch position and finger ID to track it after
				for(int a = 0; a < Input.touchCount; a++)
				{
					if(m_reticuleTouchID == Input.GetTouch(a).fingerId) 
					{
						m_reticuleTouchPosition = a;
					}
					
					if(m_swingTouchFingerID == Input.GetTouch(a).fingerId)
					{
						m_swingTouchPosition = a;
					}
				}
				
				// Releasing the reticule finger sets the exit flag; the release block at the top
				// of the next Update then clears the claim.
				if(tweakables.m_gotReticuleEnterAreaBool && !tweakables.m_gotReticuleExitAreaBool)
				{
					if(Input.GetTouch(m_reticuleTouchPosition).phase == TouchPhase.Canceled || Input.GetTouch(m_reticuleTouchPosition).phase == TouchPhase.Ended)
					{
						tweakables.m_gotReticuleExitAreaBool = true;
					}
				}
				
				
				// The reticule moves only until a swing is reported. m_reticulePosition is the
				// value read at the end of the previous frame, or the claim point, so the move
				// lags by one frame; its z, set below, gives ScreenToWorldPoint the depth.
				if(m_touched && CanSwing())
				{
					m_deltaPos.x = Camera.main.ScreenToWorldPoint(m_reticulePosition).x - m_oldPos.x;
					m_deltaPos.y = Camera.main.ScreenToWorldPoint(m_reticulePosition).y - m_oldPos.y;
					m_oldPos.x = Camera.main.ScreenToWorldPoint(m_reticulePosition).x;
					m_oldPos.y = Camera.main.ScreenToWorldPoint(m_reticulePosition).y;
					
					// Discard the first delta, which would otherwise jump from the stale m_oldPos.
					if(m_firstUserInput)
					{
						m_reticuleVector.x = 0.0f;
						m_reticuleVector.y = 0.0f;
						m_firstUserInput = false;
					}
					else
					{
						m_reticuleVector.x = m_deltaPos.x;
						m_reticuleVector.y = m_deltaPos.y;
					}
					
					// The x move is accepted only if the reticule edge plus the bar half-width
					// stays between the right and left vertical bars; otherwise the reticule is
					// pinned against the bar. With the right bar at x 5, bar extent 0.2 and
					// reticule extent 0.5, the centre stops at 4.3.
					if(tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x <= tweakables.m_topRightVerticalZone.transform.position.x
						&& tweakables.m_reticule.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x >= tweakables.m_bottomLeftVerticalZone.transform.position.x)
					{
						m_reticuleTempVector.x = tweakables.m_reticule.transform.position.x;
						m_reticuleTempVector.x += m_reticuleVector.x;
					}
					else if(tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x > tweakables.m_topRightVerticalZone.transform.position.x)
					{
						m_reticuleTempVector.x = tweakables.m_topRightVerticalZone.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_topRightVerticalZone.renderer.bounds.extents.x ;
					}
					else
					{
						m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
					}
					
					// Same clamp for y, against the top and bottom horizontal bars.
					if(tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y <= tweakables.m_topRightHorizontalZone.transform.position.y
						&& tweakables.m_reticule.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y >= tweakables.m_bottomLeftHorizontalZone.transform.position.y)
					{
						m_reticuleTempVector.y = tweakables.m_reticule.transform.position.y;
						m_reticuleTempVector.y += m_reticuleVector.y;
					}
					else if(tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y > tweakables.m_topRightHorizontalZone.transform.position.y)
					{
						m_reticuleTempVector.y = tweakables.m_topRightHorizontalZone.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y;
					}
					else
					{
						m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
					}
					tweakables.m_reticule.transform.position = m_reticuleTempVector;
				}
			}
			
			// Runs every frame, so the invisible reticule keeps following the visible one even
			// after touches stop.
			ReticuleInvisible();
			
			// Input.GetTouch throws when the index is beyond the current touch count, which the
			// catch below handles.
			if(tweakables.m_gotReticuleEnterAreaBool && !tweakables.m_gotReticuleExitAreaBool)
			{
				try
				{
					m_reticulePosition = Input.GetTouch(m_reticuleTouchPosition).position;
				}
				catch
				{
					//the reticule touch is gone, treat it as an exit
					tweakables.m_gotReticuleExitAreaBool = true;
				}
				//keep track of the z coordinate
				m_reticulePosition.z = tweakables.m_reticule.transform.position.z - Camera.main.transform.position.z;
			}
			
			PrintLabel();
			SwingFeedback(tweakables.m_yaw);
			
			
			// Records the first frame on which m_swinged is seen, for the 0.5 s hide below.
			if(tweakables.m_swinged && !m_timeSet)
			{
				m_swingTime = Time.time;
				m_timeSet = true;
			}
			
			if(m_swingTime + 0.5 < Time.time && tweakables.m_swinged)
			{
				NGUITools.SetActive(tweakables.m_reticule,false);
				NGUITools.SetActive(tweakables.m_strikeZone,false);
			}
		
			// Tracks the furthest z gap between the ball and m_userVect during a landed swing,
			// truncated to an int.
			if(m_bIsSwinging && !m_missSwinging)
			{
				if(m_maxDistance < Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z))
				{
					m_maxDistance = (int)Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z);
				}
				
				tweakables.m_distanceFeedback.text = m_maxDistance.ToString() + " f";
			}
			
			// Forces the shadow back to lying flat every frame, whatever rotation it would
			// otherwise have.
			tweakables.m_ballShadowTransform.rotation = Quaternion.Euler(90.0f, 0, 0);
			
			// While the reset timer runs, no hit check happens; once it reaches
			// m_resetOnCollideTime, Reset starts a new pitch.
			if(m_bReset)
			{
				m_bElapsedResetTime += Time.deltaTime;
				
				if(m_bElapsedResetTime >= tweakables.m_resetOnCollideTime)
				{
					Reset();
				}
			}
			else if(m_bIsThrown && !m_bIsHit && m_bIsSwinging && !m_missSwinging) // we are throwing and there has been no collision yet
			{ 
				// Fires once the ball, moving to smaller z, passes the minimum hit distance;
				// m_bIsHit then stops any repeat.
				if(transform.position.z < tweakables.m_hitZoneMinDistance)
				{
					HitBall(m_hitPoint, m_hitDistance);
				}
			}
		}
		
		/// <summary>
		/// True only until the ball is thrown in the current pitch.
		/// </summary>
		bool CanThrowBall()
		{
			return !m_bIsThrown;
		}
		
		public bool CanSwing()
		{
			return !m_bIsSwinging;
		}
		
		/// <summary>
		/// Ignored while a throw is in progress; the ball is moved back to the start first so every
		/// throw begins from the same point.
		/// </summary>
		void ThrowBall()
		{
			if(!m_bIsThrown && tweakables.m_ball != null)
			{
				m_bIsThrown = true;
				transform.position = m_vStartPos;
				
				rigidbody.AddForce(tweakables.m_vFastballForce, ForceMode.Impulse);
			}
		}
		
		/// <summary>
		/// A distance outside the hit zone still sets m_bIsSwinging, which freezes the reticule,
		/// but m_missSwinging keeps HitBall from ever firing. With a zone of 1.8 to 5.4, a distance
		/// of 6 is a miss.
		/// </summary>
		private void Swing(float hitPoint, float distance)
		{
			if(distance > tweakables.m_hitZoneMaxDistance || distance < tweakables.m_hitZoneMinDistance) 
			{
				m_missSwinging = true;
			}
			
			m_bIsSwinging = true;
			m_hitPoint = hitPoint;
			m_hitDistance = distance;
		}
		
		
		
		void HitBall(float hitPoint, float distance)
		{
			m_bIsHit = true;

			// Timing colour is judged on this yaw, before the hit-point band is considered.
			float yaw = Utilities.Remap(distance, tweakables.m_hitZoneMinDistance, tweakables.m_hitZoneMaxDistance, tweakables.m_maxHitYaw, -tweakables.m_maxHitYaw);
			float pitch = 0.0f;
			float magnitude = 100.0f;

			TimingFeedback(yaw);

			Vector3 vStrikeVelocity = Vector3.forward;
			//Change pitch according to hit point
			if(hitPoint >= tweakables.m_grounderMinThreshold && hitPoint < tweakables.m_grounderMaxThreshold)
			{
				pitch = tweakables.m_grounderPitch;
				magnitude = tweakables.m_grounderMagnitude;
			}
			else if(hitPoint >= tweakables.m_straightDriveMinThreshold && hitPoint < tweakables.m_straightDriveMaxThreshold)
			{
				pitch = tweakables.m_straighDrivePitch;
				magnitude = tweakables.m_straighDriveMagnitude;
			}
			else if(hitPoint >= tweakables.m_sweetSpotMinThreshold && hitPoint < tweakables.m_sweetSpotMaxThreshold)
			{
				pitch = tweakables.m_sweetSpotPitch;
				magnitude = tweakables.m_sweetSpotMagnitude;
				// Smoke is only turned on for the sweet spot; Reset turns it off.
				tweakables.m_smokeParticle.particleEmitter.enabled = true;
			}
			else if(hitPoint >= tweakables.m_popFlyMinThreshold && hitPoint < tweakables.m_popFlyMaxThreshold)
			{
				pitch = tweakables.m_popFlyPitch;
				magnitude = tweakables.m_popFlyMagnitude;
			}


			// The velocity is replaced, not added to. A distance exactly equal to the maximum is
			// not a miss in Swing, yet it fails this test, so the ball keeps its pitch velocity.
			if(distance < tweakables.m_hitZoneMaxDistance)
			{
				// Rotates forward by pitch around x and yaw around y (degrees), then scales by
				// magnitude.
				vStrikeVelocity = magnitude * (Quaternion.Euler(pitch, yaw, 0) * vStrikeVelocity);
				rigidbody.velocity = vStrikeVelocity;
 
			}
		}

		/// <summary>
		/// The name must match exactly; the resulting m_ballHit is what SwingFeedback checks.
		/// </summary>
		void OnTriggerEnter(Collider collider)
		{
			if(collider.gameObject.name == "ReticuleInvisible")
			{
				tweakables.m_ballHit = true;
			}
		}


		/// <summary>
		/// Hitting the object named HitTarget scores and hides it; any collision, target or not,
		/// starts the reset timer.
		/// </summary>
		void OnCollisionEnter(Collision collision)
		{
			if(collision.gameObject.name == "HitTarget")
			{
				m_targetHit = true;
				NGUITools.SetActive(tweakables.m_hitTarget,false);
				m_points += 1000 * m_consecutiveHit;
				tweakables.m_pointsFeedback.text = m_points.ToString();
				
				m_consecutiveHit++;
				tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			}
			
			
			
			//since rigidbody doesn't provide a method to find out if is at rest or not we 
			//reset when during onCollision event
			if(!m_bReset)
			{ 
				// Only the first collision starts the timer; later bounces do not extend it.
				m_bReset = true; 
				m_bElapsedResetTime = 0.0f; 
			}
		}



		/// <summary>
		/// The invisible reticule copies the reticule's x and y. Its z is set to the ball's z while
		/// the ball is between the minimum distance and 1.1 × the maximum from m_userVect (up to
		/// 5.94 for a maximum of 5.4); otherwise its own local z is written back as a world z.
		/// </summary>
		void ReticuleInvisible()
		{
			m_reticuleInvisibleTempVector = m_reticuleTempVector;
			if(tweakables.m_ball.transform.position.z - m_userVect.z < tweakables.m_hitZoneMaxDistance*1.1 && tweakables.m_ball.transform.position.z - m_userVect.z > tweakables.m_hitZoneMinDistance)
			{
				m_reticuleInvisibleTempVector.z = tweakables.m_ball.transform.position.z;
			}
			else
			{
				m_reticuleInvisibleTempVector.z = tweakables.m_reticuleInvisible.transform.localPosition.z;
			}
			tweakables.m_reticuleInvisible.transform.position = m_reticuleInvisibleTempVector;
		}

		/// <summary>
		/// Bands: |yaw| up to 25 inclusive gives green, above 25 and under 45 gives yellow, and 45
		/// or more gives red.
		/// </summary>
		void TimingFeedback(float yaw)
		{
			tweakables.m_timingFeedback.enabled = true;
			
			if(yaw >= -25 && yaw <= 25)
			{
				tweakables.m_timingFeedback.color = Color.green;
				tweakables.m_timingFeedback.text = "Perfect Timing";
				
			}
			else if((yaw <= -25 && yaw > -45) ||(yaw < 45 && yaw >= 25))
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
		/// Only active after m_swinged; the early and late tests run before the hit test, so "Aim
		/// For The Ball" appears only when neither applies.
		/// </summary>
		void SwingFeedback(float yaw)
		{
			if(tweakables.m_swinged)
			{
				tweakables.m_hitFeedback.enabled = true;
			
				if(yaw > tweakables.m_hitZoneMaxDistance)
				{
					tweakables.m_hitFeedback.text = "Early Swing";
				}
				else if(yaw < tweakables.m_hitZoneMinDistance)
				{
					tweakables.m_hitFeedback.text = "Late Swing";
				}
				else if(!tweakables.m_ballHit)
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
		/// Called every frame, so changing m_rightSideReticule at runtime relabels the halves
		/// immediately.
		/// </summary>
		void PrintLabel()
		{
			if(tweakables.m_rightSideReticule)
			{
				tweakables.m_leftSideLabel.text = "Tap";
				tweakables.m_rightSideLabel.text = "Reticule";
			}
			else
			{
				tweakables.m_leftSideLabel.text = "Reticule";
				tweakables.m_rightSideLabel.text = "Tap";
			}
		}
		/// <summary>
		/// Runs from Start and when the collision timer expires; it restores the ball and every
		/// per-pitch flag.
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

			NGUITools.SetActive(tweakables.m_hitTarget,true);
			m_hitTargetVect.x = Random.Range(-50,50);
			m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
			m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
			tweakables.m_hitTarget.transform.position = m_hitTargetVect;

			//reset reticule
			tweakables.m_reticule.transform.localPosition = m_reticuleOriginalLocalVector;

			m_maxDistance = 0;
			
			
			
			// The multiplier survives only if the target was hit during this pitch; this must run
			// before m_targetHit is cleared below.
			if(!m_targetHit)
			{
				m_consecutiveHit = 1;
			}
			
			
			
			tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit-1).ToString();

			m_bElapsedResetTime = 0.0f;
			m_reticuleVector.Set(0,0,0);
			// Only y is zeroed; the first-input flag set below discards the first delta anyway.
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
			NGUITools.SetActive(tweakables.m_reticule,true);
			m_timeSet = false;
			NGUITools.SetActive(tweakables.m_strikeZone,true);
			
			// Releases both finger claims so the next pitch assigns touches afresh.
			tweakables.m_gotSwipeEnterAreaBool = false;
			tweakables.m_gotReticuleEnterAreaBool = false;
			tweakables.m_gotReticuleExitAreaBool = false;
			tweakables.m_hitCoorSend = false;
			tweakables.m_canPitchTheBall = false;

			// Integer division, so an odd height rounds down.
			m_enterSwingHitArea.y = Screen.height/2;
			m_exitSwingHitArea.y = Screen.height/2;


			transform.position = m_vStartPos;
			transform.rotation = Quaternion.identity;
			tweakables.m_smokeParticle.particleEmitter.enabled = false;
			// Puts the rigidbody to sleep at the start point until ThrowBall adds the next
			// impulse.
			rigidbody.Sleep();

		}
	}
}
