using UnityEngine;

namespace BattingPrototype
{
	// Handles everything related to the ball and swinging.
	public class BallWithSwipeWithDirection : MonoBehaviour 
	{
		// Vector for ball motion
		private Vector3			m_vStartPos;
		public Vector3			m_vFastballForce;

		// These are parameters to affect the velocity of the ball when swung and hit
		// The amounts here need to affect the end where the ball is thrown as well
		public float			m_grounderPitch;
		public float			m_grounderMagnitude;
		public float			m_straighDrivePitch;
		public float			m_straighDriveMagnitude;
		public float			m_sweetSpotPitch;
		public float			m_sweetSpotMagnitude;
		public float			m_popFlyPitch;
		public float			m_popFlyMagnitude;
		
		// These are the distances defined for the sweet spot and other fields
		public float			m_hitZoneMinThreshold;
		public float			m_hitZoneMaxThreshold;
		public float			m_grounderMaxThreshold;
		public float			m_grounderMinThreshold;
		public float			m_straightDriveMaxThreshold;
		public float			m_straightDriveMinThreshold;
		public float			m_sweetSpotMaxThreshold;
		public float			m_sweetSpotMinThreshold;
		public float			m_popFlyMaxThreshold;
		public float			m_popFlyMinThreshold;
		
		// maximum range of the ball
		public float			m_maxHitYaw;
		
		// Reset time when ball collidies
		public float			m_resetOnCollideTime;
		public float			m_ballSwipeLimit;
		
		// These values determine the size of the hit zone the player can swipe in
		public float			m_hitAreaHorizontalLimit;
		public float			m_hitAreaVerticalLimit;

		// Booleans for things
		private bool			m_bIsHit;
		private bool			m_bIsThrown;
		private bool			m_bReset;
		private bool			m_bIsSwinging;
		private bool			m_missSwinging;
		
		// Vars to set times for isHit, reset, perfect zone, and hit zone
		private float			m_bElapsedResetTime;
		private float			m_hitPoint;
		private float			m_hitDistance;
		private float			m_hitZoneMinDistance;
		private float			m_hitZoneMaxDistance;
		
		// Other variables used
		private float			m_screenHeight;
		private float			m_swingTime;
		
		// Vectors used for swipes
		private Vector3			m_mousePosition;
		private Vector3			m_deltaPos;
		private Vector3			m_oldPos;
		private Vector3			m_zeroVector;
		private Vector3			m_hitCoordinateVector;
		
		// Vars to send enter and exit hit points to send swing direction info to hittingcontroller
		public float			m_hitCoor;
		
		// Booleans for touching
		private bool			m_touching;
		private bool			m_hitTarget;
		
		// Other Bools
		public bool				m_touchingWhileReset;
		public bool				m_swinged;
		public bool				m_swingIsHit;
		public bool				m_forceAppliedToBall;
		private bool			m_timeSet;
		public bool				m_gotEnterHitAreaBool;
		public bool				m_gotExitHitAreaBool;
		public bool				m_hitCoorSend;
		
		public float			m_yaw;
		private int				m_maxDistance;
		private int				m_frameCounter;
		private int				m_points;
		
		// Particle effects
		public Transform 		m_ballShadowTransform;
		public ParticleEmitter	m_smokeParticle;
		
		// Vectors for box projections
		private Vector3			m_userVect;
		private Vector3			m_hitTargetVect;
		private Vector3			m_enterHitArea;
		private Vector3			m_exitHitArea;
		
		// Timings for when swipe began and ended
		private float			m_enterHitTime;
		private float			m_exitHitTime;
		
		// Quaternions for batter's rotation while swinging
		private float			m_startSwingingAngle;
		private float			m_angle;
		private Quaternion		m_swingingRotation;
		
		// UI stuff
		public	UILabel			m_timingFeedback;
		public	UILabel			m_distanceFeedback;
		public 	UILabel			m_hitFeedback;
		public	UILabel			m_pointsFeedback;
		public	UILabel			m_multipliarFeedback;
		
		// The objects that get set active or non-active throughout the swing
		public GameObject	m_strikeZone;
		public GameObject	m_topRightHorizontalZone;
		public GameObject	m_topRightVerticalZone;
		public GameObject	m_topLeftHorizontalZone;
		public GameObject	m_topLeftVerticalZone;
		public GameObject	m_bottomRightHorizontalZone;
		public GameObject	m_bottomRightVerticalZone;
		public GameObject	m_bottomLeftHorizontalZone;
		public GameObject	m_bottomLeftVerticalZone;
		
		// The ball and hit target objects
		public GameObject	m_ball;
		public GameObject	hitTarget;
		public GameObject	m_batter;
		
		// Set camera to project box onto firld to be usable by projection system
		public Camera camera1;
		
		// Variables to influence the power in the hit that is determined by the swipe
		bool m_leftToRightSwipe = true;
		private int m_consecutiveHit = 1;
		
		// PlayerAnimation instance
		private PlayerAnimation playerAnim;
		
		void Start ()
		{	
			playerAnim = m_batter.GetComponent<PlayerAnimation>();
			
			// Get the screen height for a middle reference point
			m_screenHeight = Screen.height;
			
			// Initialize the location and velocity
			m_vStartPos = transform.position;
						
			// Update the hit threshold in terms of distance
			m_hitZoneMinDistance = m_hitZoneMinThreshold * m_vStartPos.z;
			// Both hit zone bounds are fractions of the ball's start depth. For example, a start z
			// of 60 with thresholds 0.1 and 0.3 gives distances 6 and 18.
			m_hitZoneMaxDistance = m_hitZoneMaxThreshold * m_vStartPos.z;
			
			// Set all ui strike zone alphas
			Color alphaZone = m_topRightHorizontalZone.renderer.material.color;
			alphaZone.a = alphaZone.a - 0.4f;
			m_topRightHorizontalZone.renderer.material.color = alphaZone;
			m_topRightVerticalZone.renderer.material.color = alphaZone;
			m_topLeftHorizontalZone.renderer.material.color = alphaZone;
			m_topLeftVerticalZone.renderer.material.color = alphaZone;
			m_bottomRightHorizontalZone.renderer.material.color = alphaZone;
			m_bottomRightVerticalZone.renderer.material.color = alphaZone;
			m_bottomLeftHorizontalZone.renderer.material.color = alphaZone;
			m_bottomLeftVerticalZone.renderer.material.color = alphaZone;
			
			// Set zero vectors
			m_zeroVector.Set(0.0f, 0.0f, 0.0f);
			m_oldPos.Set(0.0f, 0.0f, 0.0f);
			m_startSwingingAngle = 90.0f;
			
			m_userVect.Set(0.0f, 0.0f, 0.0f);
			
			// Set hit target to active
			NGUITools.SetActive(hitTarget, true);
			
			// Set hitTarget to random point on screen
			m_hitTargetVect.x = Random.Range(-20, 20);
			m_hitTargetVect.y = hitTarget.transform.position.y; // Position of center of screen
			m_hitTargetVect.z = hitTarget.transform.position.z;            // Position of center of screen
			hitTarget.transform.position = m_hitTargetVect;
			
			// These handlers are added in Start and removed in OnDestroy.
			GameEventManager.Swing += Swing;
			GameEventManager.ThrowBall += ThrowBall;
			GameEventManager.CanThrowBall += CanThrowBall;
			GameEventManager.CanSwing += CanSwing;
			
			Reset ();
		}
		
		void OnDestroy()
		{
			GameEventManager.Swing -= Swing;
			GameEventManager.ThrowBall -= ThrowBall;
			GameEventManager.CanThrowBall -= CanThrowBall;
			GameEventManager.CanSwing -= CanSwing;
		}
		
		void Update ()
		{
			m_frameCounter++;
			
			// Get the location of current inputs, works for both mouse and touch
			m_mousePosition = Input.mousePosition; 
			
			// Touch handling
			if (Input.GetMouseButtonDown(0) || m_touchingWhileReset)
			{
				m_touchingWhileReset = false;
				m_touching = true;
				// Only the first press after a reset records the swipe start.
				if (m_gotEnterHitAreaBool == false)
				{
					m_gotEnterHitAreaBool = true;
					m_enterHitArea = m_mousePosition;	
					m_enterHitTime = Time.time;	
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				m_touching = false;
				m_touchingWhileReset = false;
				if (m_gotExitHitAreaBool == false)
				{
					m_gotExitHitAreaBool = true;
					m_exitHitArea = m_mousePosition;	
					m_exitHitTime = Time.time;	
				}
			}
			
			// Boolean to decide how fast the ball will go based on direction of swipe
			if (m_gotExitHitAreaBool == true)
			{
				if (m_exitHitArea.x >= m_enterHitArea.x)
				{
					m_leftToRightSwipe = true;
				}
				else
				{
					m_leftToRightSwipe = false;
				}
			}
			
			
			// Calculates the hit coordinate from the screen height where the swipe began
			if (m_gotExitHitAreaBool == true && m_hitCoorSend == false)
			{
				// Unlike the angle-based version, only the swipe start height counts here. The
				// bottom of the screen maps to -1, the middle to 0 and the top to 1. The value is
				// computed once per pitch, until Reset clears m_hitCoorSend.
				m_hitCoor = Utilities.Remap(m_enterHitArea.y,
								0, Screen.height, -1, 1);
				
				m_hitCoorSend = true;
				
			}
			
			
			// Debug for swing and miss swing
			SwingFeedback(m_yaw);
			
			
			// Set off an m_timeSet for when ball is swung successfully
			if (m_swinged == true && m_timeSet == false)
			{
				m_swingTime = Time.time;
				m_timeSet = true;
			}
			
			
			// Timeout for strikezone
			if (m_swingTime + 0.5 < Time.time && m_swinged == true)
			{
				NGUITools.SetActive(m_strikeZone, false);
			}
			
			// Debug for how far a player hit the ball in ft
			if (m_bIsSwinging == true && m_missSwinging == false)
			{
				// The peak depth gap is kept and truncated to whole units for the label.
				if (m_maxDistance < Mathf.Abs(m_userVect.z - m_ball.transform.position.z))
				{
					m_maxDistance = (int)Mathf.Abs(m_userVect.z - m_ball.transform.position.z);
				}
				m_distanceFeedback.text = m_maxDistance.ToString() + " f";
			}

			// Set the ball shadow to always use the default rotation
			m_ballShadowTransform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
			
			// Keep counting elapsed time over reset
			if (m_bReset == true)
			{
				m_bElapsedResetTime = m_bElapsedResetTime + Time.deltaTime;
				// The reset waits m_resetOnCollideTime from the first collision only.
				if (m_bElapsedResetTime >= m_resetOnCollideTime)
				{
					Reset();
				}
			}
			else
			{
				// Check if we're in the hit zone and if so, swing
				if (m_bIsThrown == true && m_bIsHit == false && m_bIsSwinging == true && m_missSwinging == false)
				{
					// The hit applies on the first frame inside the near bound, after a swing that
					// was not a miss.
					if (transform.position.z < m_hitZoneMinDistance)
					{
						HitBall(m_hitPoint, m_hitDistance);
					}
				}
			}
		}
		
		private bool CanThrowBall()
		{
			return !m_bIsThrown;	
		}
		
		public bool CanSwing()
		{
			return !m_bIsSwinging;
		}
		

		// Ball needs to be thrown on event by server
		private void ThrowBall ()
		{
			if (m_bIsThrown == false && m_ball != null)
			{
				m_bIsThrown  = true;
				transform.position = m_vStartPos;
				rigidbody.AddForce (m_vFastballForce, ForceMode.Impulse);
			}
		}
		
		private void Swing (float hitPoint, float distance)
		{
			// If the swing is to far away consider it a miss
			if (distance > m_hitZoneMaxDistance)
			{
				m_missSwinging = true;
			}
			
			m_bIsSwinging = true;
			m_hitPoint = hitPoint;
			m_hitDistance = distance;
		}
		
		private void HitBall (float hitPoint, float distance)
		{
			m_bIsHit = true;
			// Distance maps linearly from +m_maxHitYaw at the near bound to -m_maxHitYaw at the
			// far bound. For example, with a max of 60 and bounds of 6 and 18, the midpoint 12
			// gives a yaw of 0.
			float yaw = Utilities.Remap (distance, m_hitZoneMinDistance, m_hitZoneMaxDistance, m_maxHitYaw, -m_maxHitYaw);
			float pitch = 0.0f;
			float magnitude = 100.0f;
			float swipeMagnitude = 0.0f;
			
			TimingFeedback(yaw);
			
			Vector3 force = Vector3.forward;	
			
			// The first band that matches wins. If none match, pitch stays 0 and magnitude stays
			// 100.
			if (hitPoint >= m_grounderMinThreshold && hitPoint < m_grounderMaxThreshold)
			{
				pitch = m_grounderPitch;
				magnitude = m_grounderMagnitude;
			}
			else if (hitPoint >= m_straightDriveMinThreshold && hitPoint < m_straightDriveMaxThreshold)
			{
				pitch = m_straighDrivePitch;
				magnitude = m_straighDriveMagnitude;
			}
			else if (hitPoint >= m_sweetSpotMinThreshold && hitPoint < m_sweetSpotMaxThreshold)
			{
				pitch = m_sweetSpotPitch;
				magnitude = m_sweetSpotMagnitude;
				m_smokeParticle.particleEmitter.enabled = true; // Smoke appears when ball hit on a 1000% swing
			}
			else if (hitPoint >= m_popFlyMinThreshold && hitPoint < m_popFlyMaxThreshold)
			{
				pitch = m_popFlyPitch;
				magnitude = m_popFlyMagnitude;
			}
			
			if (distance < m_hitZoneMaxDistance)
			{	
				// Swipe speed in pixels per second is clamped to 20000, giving a boost factor of
				// at most about 2.33. For example, 15000 px/s doubles the magnitude.
				swipeMagnitude = Mathf.Clamp(Vector3.Distance(m_enterHitArea,m_exitHitArea)/(m_exitHitTime - m_enterHitTime),0,20000);
				force = magnitude * (1 + swipeMagnitude/15000) * (Quaternion.Euler (pitch, yaw, 0.0f) * force);
				rigidbody.velocity = force;
			}
		}
		
		// On collision, set a reset bool, which will throw another ball in a bit
		void OnCollisionEnter (Collision collision)
		{
			if (collision.gameObject.name == "HitTarget")
			{
				m_hitTarget = true;
				NGUITools.SetActive(hitTarget, false);
				// Points grow with the streak: 1000, 2000, 3000 for successive target hits.
				m_points = m_points + 1000 * m_consecutiveHit;
				m_pointsFeedback.text = m_points.ToString();
				m_consecutiveHit++;
				m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			}
			
			// Only the first collision starts the reset timer.
			if (m_bReset == false)
			{
				m_bReset = true;
				m_bElapsedResetTime = 0.0f;
			}
		}
		
		// Function for the feedback on timing
		private void TimingFeedback(float yaw)
		{
			m_timingFeedback.enabled = true;
			// Within 25 either side is perfect, and within 45 is good. Exactly 45 counts as bad.
			if (yaw >= -25 && yaw <= 25)
			{
				m_timingFeedback.color = Color.green;
				m_timingFeedback.text = "Perfect Timing";
			}
			else if (yaw > -45 && yaw < -25 || yaw < 45 && yaw > 25)
			{
				m_timingFeedback.color = Color.yellow;
				m_timingFeedback.text = "Good Timing";
			}
			else
			{
				m_timingFeedback.color = Color.red;
				m_timingFeedback.text = "Bad Timing";
			}
		}
		
		// Function to see that if player swung at ball
		private void SwingFeedback (float yaw)
		{
			if (m_swinged == true)
			{
				m_hitFeedback.enabled = true;
				if (yaw >= m_hitZoneMaxDistance)
				{
					m_hitFeedback.text = "Early Swing";	
				}
				else if (yaw <= m_hitZoneMinDistance)
				{
					m_hitFeedback.text = "Late Swing";
				}
				else
				{
					m_hitFeedback.text = string.Empty;
				}
			}
		}

		public void Reset()
		{
			// Reset the stuff necessary when the pitch is thrown (turns off swing animation)
			playerAnim.Reset();
			
			m_bIsHit = false;
			m_bReset = false;
			m_bIsThrown = false;
			m_bIsSwinging = false;
			m_missSwinging = false;
			m_hitPoint = 0.0f;
			m_hitDistance = 0.0f;
			
			// Reset hit target position
			NGUITools.SetActive(hitTarget, true);
			m_hitTargetVect.x = Random.Range(-50, 50);
			m_hitTargetVect.y = hitTarget.transform.position.y;
			m_hitTargetVect.z = hitTarget.transform.position.z;
			hitTarget.transform.position = m_hitTargetVect;
			
			// Reset the distance counter for max feedback
			m_maxDistance = 0;
			
			// The streak carries over only if this pitch hit the target.
			if (m_hitTarget == false)
			{
				m_consecutiveHit = 1;
			}
			
			// Update multiplyer feedback text
			m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			
			// Reset the touching bool if it's still being touched
			if (m_touching == true)
			{
				m_touchingWhileReset = true;
			}
			else
			{
				m_touchingWhileReset = false;
			}
			
			m_bElapsedResetTime = 0.0f;
			
			// Disable the timing feedback
			m_timingFeedback.enabled = false;
			// Disable the hit feedback
			m_hitFeedback.enabled = false;
			
			// Reset the old position value for deltapos
			m_oldPos.y = 0.0f;
			
			// Reset the miss swing to false
			m_swinged = false;
			
			// Reset the swing to hit to false
			m_swingIsHit = false;
			
			// Reset m_forceAppliedToBall 
			m_forceAppliedToBall = false;
			
			// Reset m_timeSet so that the time is set again every reset
			m_timeSet = false;
			
			NGUITools.SetActive(m_strikeZone,true);
			
			// This must be cleared after the streak check above.
			m_hitTarget = false;
			
			m_gotEnterHitAreaBool = false;
			m_gotExitHitAreaBool = false;
			m_hitCoorSend = false;
			
			// Only y is recentred, and the start height is what sets m_hitCoor.
			m_enterHitArea.y = m_screenHeight / 2.0f;
			m_exitHitArea.y = m_screenHeight / 2.0f;
			
			// Set the batter rotation to default
			m_startSwingingAngle = 90.0f;
			m_swingingRotation = Quaternion.Euler(0.0f, m_startSwingingAngle, 0.0f);
			m_batter.transform.rotation = m_swingingRotation;
			
			
			transform.position = m_vStartPos;
			transform.rotation = Quaternion.identity;
			
			// Turn off smoke particle
			m_smokeParticle.particleEmitter.enabled = false;
			
			// This stops leftover motion until the next throw impulse.
			rigidbody.Sleep();
		}
	}
}
