/*
 * Runs one pitch-and-swing cycle of a batting prototype. GameEventManager events call ThrowBall,
 * which launches the ball, and Swing, which records a swing. Each frame, Update reads touch or
 * mouse swipes and device tilt, steers a reticule inside four border zones, and calls HitBall to
 * set the ball's velocity once a swung, thrown ball passes the near hit-zone bound. Any collision
 * starts a timer, and when it expires Reset restores the ball, reticule, target and flags for the
 * next pitch. Start must run first because it caches the batter animation, subscribes the handlers
 * and performs the first Reset.
 */
using UnityEngine;
using System;

namespace BattingPrototype
{
	public class BallWithAcc : MonoBehaviour
	{
		/// <summary>
		/// Inspector-tuned values, scene references and public per-pitch flags. The hit-point bands
		/// are half-open [min, max) ranges tested in HitBall, and m_hitZoneMinDistance and
		/// m_hitZoneMaxDistance are overwritten in Start.
		/// </summary>
		[Serializable]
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
			public float m_hitZoneMinThreshold;
			public float m_hitZoneMaxThreshold;	
			public float m_grounderMaxThreshold;
			public float m_grounderMinThreshold;
			public float m_straightDriveMaxThreshold;
			public float m_straightDriveMinThreshold;
			public float m_sweetSpotMaxThreshold;
			public float m_sweetSpotMinThreshold;
			public float m_popFlyMaxThreshold;
			public float m_popFlyMinThreshold;
			public float m_maxHitYaw;
			public float m_resetOnCollideTime;
			public float m_hitZoneMinDistance;
			public float m_hitZoneMaxDistance;
			public float m_speedOfReticule;
			public float m_yaw;
			public bool m_touchingWhileReset;
			public bool m_swinged;
			public bool m_swingIsHit;
			public bool m_forceAppliedToBall;
			public bool m_ballHit;
			public bool m_gotEnterHitAreaBool;
            public bool m_gotExitHitAreaBool;
            public bool m_hitCoorSend;
            public float m_hitCoor;
			public Transform m_ballShadowTransform;
			public ParticleEmitter m_smokeParticle;
			public UILabel m_timingFeedback;
			public UILabel m_distanceFeedback;
			public UILabel m_hitFeedback;
			public UILabel m_pointsFeedback;
			public UILabel m_multipliarFeedback;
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
		};

		public Tweakables tweakables;
		private Vector3 m_vStartPos;
		private Vector3 m_vFastballForceFirstInput;
		private PlayerAnimation playerAnim;
		/// <summary>
		/// Stays true from Reset until the first button release, and the reticule can be steered
		/// only while it is true.
		/// </summary>
		private bool m_firstTouch = true;
		private bool m_bIsHit;
		private bool m_bIsThrown;
		private bool m_bReset;
		private bool m_bIsSwinging;
        private bool m_missSwinging;
		private bool m_touching;
		private bool m_leftToRightSwipe = true;
		private bool m_targetHit;
		private bool m_timeSet;
		/// <summary>
		/// Starts at 1 and is kept across pitches only while the target keeps being hit; the
		/// multiplier label shows this value minus one.
		/// </summary>
		private int m_consecutiveHit = 1;
		private Vector3 m_tempPos;
		private Vector3 m_mousePosition;
		private Vector3 m_deltaPos;
		private Vector3 m_oldPos;
		private Vector3 m_zeroVector;
		private Vector3 m_reticuleTempVector;
		private Vector3 m_reticuleInvisibleTempVector;
		private Vector3 m_reticuleOriginalLocalVector;
		private Vector3 m_direction;
		private Vector3 m_startDirection;
		private Vector3 m_enterHitArea;
		private Vector3 m_exitHitArea;
		/// <summary>
		/// Inverse of the rotation that maps the tilt at calibration onto -Z, so later readings are
		/// relative to the pose the device was held in.
		/// </summary>
		private Matrix4x4 m_calibrationMatrix;
		private Vector3 m_userVect;
		private Vector3 m_hitTargetVect;
		private float m_enterHitTime;
		private float m_exitHitTime;
		private float m_bElapsedResetTime;
		private float m_hitPoint;
		private float m_hitDistance;
		private float m_swingTime;
		private float m_screenHeight;
		private int m_maxDistance;
		private int m_frameCounter;
		private int m_points;
	
		void Start()
		{
			playerAnim = tweakables.m_batter.GetComponent<PlayerAnimation>();
			m_screenHeight = Screen.height;
			m_vStartPos = transform.position;
			
			// Hit-zone bounds scale with the ball's starting depth, for example a start z of 60
			// and a threshold of 0.2 give 12.
			tweakables.m_hitZoneMinDistance = tweakables.m_hitZoneMinThreshold * m_vStartPos.z;
			tweakables.m_hitZoneMaxDistance = tweakables.m_hitZoneMaxThreshold * m_vStartPos.z;
			
			m_zeroVector.Set(0,0,0);
			m_oldPos.Set(0,0,0);
			m_userVect.z = 0;
			
			NGUITools.SetActive(tweakables.m_hitTarget,true);
			m_reticuleOriginalLocalVector = tweakables.m_reticule.transform.localPosition;
			m_reticuleTempVector.z = tweakables.m_reticule.transform.position.z;
			// The int overload of Random.Range excludes its maximum, so x is an integer from -20
			// to 19.
			m_hitTargetVect.x = UnityEngine.Random.Range(-20,20);
			m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
			m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
			tweakables.m_hitTarget.transform.position = m_hitTargetVect;
			
			calibrateAccelerometer();
			
			// Starting from alpha 1, the reticule ends at 0.4, the eight border zones at 0.6 and
			// the invisible reticule at 0.
			Color tempColor = tweakables.m_reticule.renderer.material.color;
			tempColor.a -= 0.6f;
			tweakables.m_reticule.renderer.material.color = tempColor;
			tempColor.a += 0.2f;
			tweakables.m_topRightHorizontalZone.renderer.material.color = tempColor;
			tweakables.m_topRightVerticalZone.renderer.material.color = tempColor;
			tweakables.m_topLeftHorizontalZone.renderer.material.color = tempColor;
			tweakables.m_topLeftVerticalZone.renderer.material.color = tempColor;
			tweakables.m_bottomRightHorizontalZone.renderer.material.color = tempColor;
			tweakables.m_bottomRightVerticalZone.renderer.material.color = tempColor;
			tweakables.m_bottomLeftHorizontalZone.renderer.material.color = tempColor;
			tweakables.m_bottomLeftVerticalZone.renderer.material.color = tempColor;
			tempColor.a = 0;
			tweakables.m_reticuleInvisible.renderer.material.color  = tempColor;
			
			// OnDestroy removes these with new delegates of the same method and target, which
			// compare equal, so each subscription is undone.
			GameEventManager.Swing += new GameEventManager.SwingEventvent(Swing);
			GameEventManager.ThrowBall += new GameEventManager.ThrowBallEvent(ThrowBall);
			GameEventManager.CanThrowBall += new GameEventManager.CanThrowBallEvent(CanThrowBall);
			GameEventManager.CanSwing += new GameEventManager.CanSwingEvent(CanSwing);

			// Reset calls playerAnim.Reset, so it must come after playerAnim is cached above.
			Reset();
		}
		void OnDestroy()
		{
			GameEventManager.Swing -= new GameEventManager.SwingEventvent(Swing);
			GameEventManager.ThrowBall -= new GameEventManager.ThrowBallEvent(ThrowBall);
			GameEventManager.CanThrowBall -= new GameEventManager.CanThrowBallEvent(CanThrowBall);
			GameEventManager.CanSwing -= new GameEventManager.CanSwingEvent(CanSwing);
		}

		void Update()
		{
			m_frameCounter++;
			m_mousePosition = Input.mousePosition;
			// Mouse position is in screen pixels, and z is set to the reticule's depth relative to
			// the main camera.
			m_mousePosition.z = tweakables.m_reticule.transform.position.z - Camera.main.transform.position.z;

			// m_touchingWhileReset makes a touch held through Reset count as a new press on the
			// next frame.
			if(Input.GetMouseButtonDown(0) || tweakables.m_touchingWhileReset)
			{
				tweakables.m_touchingWhileReset = false;
				m_touching = true;
				// Only the first press of each pitch records the swipe's entry point and time, and
				// only the first release records its exit.
				if(!tweakables.m_gotEnterHitAreaBool)
				{
					tweakables.m_gotEnterHitAreaBool = true;
					m_enterHitArea = m_mousePosition;
					m_enterHitTime = Time.time;
				}
			}
			else if(Input.GetMouseButtonUp(0))
			{
				m_touching = false;
				m_firstTouch = false;
				tweakables.m_touchingWhileReset = false;
				if(!tweakables.m_gotExitHitAreaBool)
				{
					tweakables.m_gotExitHitAreaBool = true;
					m_exitHitArea = m_mousePosition;
					m_exitHitTime = Time.time;
				}
			}
			
			// Exit x equal to entry x counts as left-to-right.
			if(tweakables.m_gotExitHitAreaBool)
			{
	            if(m_exitHitArea.x >= m_enterHitArea.x)
				{
					m_leftToRightSwipe = true;
				}
				else
				{
					m_leftToRightSwipe = false;
				}
			}
			
			// Converts the swipe angle into m_hitCoor once per pitch. Right-to-left swipes are
			// mirrored into -90..90, so up-left at 135° becomes 180-135 = 45 and down-left at
			// -135° becomes -180+135 = -45. The angle is then passed to Utilities.Remap with
			// source range -90..90 and target range grounder max to pop-fly min.
			if(tweakables.m_gotExitHitAreaBool && !tweakables.m_hitCoorSend)
			{
				if(m_leftToRightSwipe)
				{
	               	tweakables.m_hitCoor = Utilities.Remap(Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x)*180/Mathf.PI, -90, 90, tweakables.m_grounderMaxThreshold, tweakables.m_popFlyMinThreshold);
				}
				else if(Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x)*180/Mathf.PI >= 0)
				{
					tweakables.m_hitCoor = Utilities.Remap(180 - Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x)*180/Mathf.PI, -90, 90, tweakables.m_grounderMaxThreshold, tweakables.m_popFlyMinThreshold);
				}
				else 
				{
					tweakables.m_hitCoor = Utilities.Remap(-180 - Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x)*180/Mathf.PI, -90, 90, tweakables.m_grounderMaxThreshold, tweakables.m_popFlyMinThreshold);
				}
                tweakables.m_hitCoorSend = true;
			}
			
			// Calibrated tilt is negated and divided by 3. Tilt y moves the reticule horizontally
			// and tilt x moves it vertically.
			m_direction = (-1.0f * getAccelerometer(Input.acceleration))/3;
				
			// Steering stops after the first release or once a swing is registered.
			if(m_firstTouch && CanSwing())
			{
				// Accepts the move only if the reticule's edge plus the border's half-width stays
				// inside both vertical borders; otherwise x is pinned against the border.
				if(tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x - m_direction.y <= tweakables.m_topRightVerticalZone.transform.position.x)
				{
					if(tweakables.m_reticule.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x - m_direction.y >= tweakables.m_bottomLeftVerticalZone.transform.position.x)
					{
						m_reticuleTempVector.x = tweakables.m_reticule.transform.position.x;
						m_reticuleTempVector.x += -m_direction.y; 
					}
					else
					{
						m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
					}
				}
				else
				{
					if(tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + -m_direction.y > tweakables.m_topRightVerticalZone.transform.position.x)
					{
						// Pinned so the reticule's right edge touches the right border's inner
						// side.
						m_reticuleTempVector.x = tweakables.m_topRightVerticalZone.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_topRightVerticalZone.renderer.bounds.extents.x;
					}
					else
					{
						m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
					}
				}
				
				// Same clamp on y against the horizontal borders, with tilt x added instead of
				// subtracted.
				if(tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_direction.x <= tweakables.m_topRightHorizontalZone.transform.position.y)
				{
					if(tweakables.m_reticule.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y + m_direction.x >= tweakables.m_bottomLeftHorizontalZone.transform.position.y)
					{
						m_reticuleTempVector.y = tweakables.m_reticule.transform.position.y;
						m_reticuleTempVector.y += m_direction.x;
					}
					else
					{
						m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
					}
				}
				else
				{
					if(tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_direction.x > tweakables.m_topRightHorizontalZone.transform.position.y)
					{
						m_reticuleTempVector.y = tweakables.m_topRightHorizontalZone.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y;
					}
					else
					{
						m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
					}
				}
				
				m_direction *= Time.deltaTime; 
				tweakables.m_reticule.transform.Translate(m_direction*10);
				// The clamped position is the one applied.
				tweakables.m_reticule.transform.position = m_reticuleTempVector;
				
				// The invisible reticule shares x and y with the reticule, and takes the ball's z
				// only while the ball is inside the hit zone, so its trigger can meet the ball
				// there.
				m_reticuleInvisibleTempVector = m_reticuleTempVector;
				if(tweakables.m_ball.transform.position.z - m_userVect.z < tweakables.m_hitZoneMaxDistance && tweakables.m_ball.transform.position.z - m_userVect.z > tweakables.m_hitZoneMinDistance)
				{
					m_reticuleInvisibleTempVector.z = tweakables.m_ball.transform.position.z;
				}
				else
				{
					m_reticuleInvisibleTempVector.z = tweakables.m_reticuleInvisible.transform.localPosition.z;
				}
				tweakables.m_reticuleInvisible.transform.position = m_reticuleInvisibleTempVector;
			}
			
			// Runs every frame, but shows text only once a swing is flagged.
			SwingFeedback(tweakables.m_yaw);
			
			// Stamps the swing time once per pitch, because m_timeSet is cleared only by Reset.
			if(tweakables.m_swinged && !m_timeSet)
			{
				m_swingTime = Time.time;
				m_timeSet = true;
			}
			
			// Half a second after the swing, the reticule and strike zone are hidden.
			if(m_swingTime + 0.5 < Time.time && tweakables.m_swinged)
			{
				NGUITools.SetActive(tweakables.m_reticule,false);
				NGUITools.SetActive(tweakables.m_strikeZone,false);
			}
			
			// Tracks the farthest depth the ball reaches from m_userVect.z, truncated to an int
			// and shown with an " f" suffix, for swings that were not misses.
			if(m_bIsSwinging && !m_missSwinging)
			{
				if(m_maxDistance < Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z))
				{
					m_maxDistance = (int)Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z);
				}
				
				tweakables.m_distanceFeedback.text = m_maxDistance.ToString() + " f";
			}
			
			// Keeps the shadow facing straight down whatever the ball's rotation.
			tweakables.m_ballShadowTransform.rotation = Quaternion.Euler( 90f, 0f, 0f );
			
			// The reset countdown takes priority, so a hit can no longer be triggered once a
			// collision has occurred.
			if(m_bReset)
			{
				m_bElapsedResetTime += Time.deltaTime;
				if(m_bElapsedResetTime >= tweakables.m_resetOnCollideTime)
				{
					Reset();	
				}
			}
			else if(m_bIsThrown && !m_bIsHit && m_bIsSwinging && !m_missSwinging)
			{
				if( transform.position.z < tweakables.m_hitZoneMinDistance )
				{	
					HitBall(m_hitPoint, m_hitDistance);
				}
			}		
		}
		
		private bool CanThrowBall()
		{
			return m_bIsThrown == false;
		}
		
		public bool CanSwing()
		{
			return m_bIsSwinging == false;
		}
		
		/// <summary>
		/// Ignored while a ball is in flight. VelocityChange adds the force vector directly as
		/// velocity, regardless of mass.
		/// </summary>
		private void ThrowBall()
		{
			if( !m_bIsThrown && tweakables.m_ball != null )
			{
				m_bIsThrown = true;
				transform.position = m_vStartPos;
				rigidbody.AddForce(tweakables.m_vFastballForce,ForceMode.VelocityChange);
			}
		}
		
		/// <summary>
		/// A swing beyond the far hit-zone bound is a miss, but it still sets m_bIsSwinging, so
		/// CanSwing stays false until Reset.
		/// </summary>
		private void Swing(float hitPoint, float distance)
		{
			if(distance > tweakables.m_hitZoneMaxDistance)
			{
                m_missSwinging = true;
			}
			
			m_bIsSwinging = true;
			m_hitPoint = hitPoint;
			m_hitDistance = distance;
		}

		/// <summary>
		/// Yaw maps distance linearly from the min bound to +m_maxHitYaw and from the max bound to
		/// -m_maxHitYaw. The first band containing hitPoint sets pitch and magnitude, and if none
		/// matches, pitch stays 0 and magnitude stays 100.
		/// </summary>
		private void HitBall(float hitPoint, float distance)
		{
			m_bIsHit = true;
			float yaw = Utilities.Remap(distance, tweakables.m_hitZoneMinDistance, tweakables.m_hitZoneMaxDistance, tweakables.m_maxHitYaw, -tweakables.m_maxHitYaw);
			float pitch = 0;
			float magnitude = 100;
			TimingFeedback(yaw);
			Vector3 forceDir = Vector3.forward;
			
			if( hitPoint >= tweakables.m_grounderMinThreshold && hitPoint < tweakables.m_grounderMaxThreshold )
			{
				pitch = tweakables.m_grounderPitch;
				magnitude = tweakables.m_grounderMagnitude;
			}
			
			else if( hitPoint >= tweakables.m_straightDriveMinThreshold && hitPoint < tweakables.m_straightDriveMaxThreshold )
            {
				pitch = tweakables.m_straighDrivePitch;
				magnitude = tweakables.m_straighDriveMagnitude;
            }

			else if( hitPoint >= tweakables.m_sweetSpotMinThreshold && hitPoint < tweakables.m_sweetSpotMaxThreshold )
			{
				pitch = tweakables.m_sweetSpotPitch;
				magnitude = tweakables.m_sweetSpotMagnitude;
				tweakables.m_smokeParticle.particleEmitter.enabled = true;
			}
			
			else if( hitPoint >= tweakables.m_popFlyMinThreshold && hitPoint < tweakables.m_popFlyMaxThreshold )
			{
				pitch = tweakables.m_popFlyPitch;
				magnitude = tweakables.m_popFlyMagnitude;
			}
			
			// At a distance exactly equal to the max bound, the ball counts as hit but its
			// velocity is left unchanged.
			if(distance < tweakables.m_hitZoneMaxDistance)
			{
				// Swipe speed in pixels per second, divided by 200, adds to the magnitude, so a
				// 400-pixel swipe over 0.25 s adds 8. The result scales forward rotated by pitch
				// and yaw.
				forceDir = (magnitude + Vector3.Distance (m_enterHitArea, m_exitHitArea) / (m_exitHitTime - m_enterHitTime) / 200) *  (Quaternion.Euler( pitch, yaw, 0 ) * forceDir);
				rigidbody.velocity = forceDir;
			}
		}
		
		void OnTriggerEnter(Collider collider)
		{
			// The match is by object name, and SwingFeedback reads the flag this sets.
			if(collider.gameObject.name == "ReticuleInvisible")
			{
				tweakables.m_ballHit = true;
			}
		}
		
		/// <summary>
		/// The first hit scores 1000 and shows x 1, and the next consecutive hit scores 2000 and
		/// shows x 2. Any collision starts the reset timer, but only the first one zeroes it.
		/// </summary>
		void OnCollisionEnter(Collision collision)
		{
			if(collision.gameObject.name == "HitTarget")
			{
				m_targetHit = true;
				NGUITools.SetActive(tweakables.m_hitTarget,false);
				m_points += 1000*m_consecutiveHit;
				tweakables.m_pointsFeedback.text = m_points.ToString();
				m_consecutiveHit++;
				tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit-1).ToString();
			}
		    if(m_bReset == false)
			{
				m_bReset = true;
				m_bElapsedResetTime = 0;
			}
		}

		/// <summary>
		/// For |yaw| ≤ 25 the label shows green Perfect, for 25 &lt; |yaw| &lt; 45 yellow Good, and
		/// otherwise red Bad, so exactly 45 counts as Bad.
		/// </summary>
		private void TimingFeedback(float yaw)
		{
			tweakables.m_timingFeedback.enabled = true;
			if(yaw >= -25 && yaw <= 25)
			{
				tweakables.m_timingFeedback.color = Color.green;
				tweakables.m_timingFeedback.text = "Perfect Timing";
			}
			else if( (yaw > -45 && yaw < -25) || (yaw < 45 && yaw > 25))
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
		/// Compares tweakables.m_yaw against the hit-zone distance bounds, checking Early, then
		/// Late, then whether the invisible reticule touched the ball.
		/// </summary>
		private void SwingFeedback(float yaw)
		{
			if(tweakables.m_swinged)
			{
				tweakables.m_hitFeedback.enabled = true;
				if(yaw >= tweakables.m_hitZoneMaxDistance)
				{
					tweakables.m_hitFeedback.text = "Early Swing";
				}
				else if(yaw <= tweakables.m_hitZoneMinDistance)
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
		
		private void calibrateAccelerometer()
		{
			var accel = Input.acceleration;
            // Builds the rotation taking -Z to the current acceleration, so inverting it maps the
            // holding pose back to -Z. Start and every Reset call this, recalibrating each pitch.
            Quaternion rotateQuaternion = Quaternion.FromToRotation( new Vector3( 0.0f, 0.0f, -1.0f ), accel );
            Matrix4x4 matrix = Matrix4x4.TRS( Vector3.zero, rotateQuaternion, new Vector3( 1.0f, 1.0f, 1.0f ) );
            m_calibrationMatrix = matrix.inverse;
		}
		
		private Vector3 getAccelerometer(Vector3 accelerator)
		{
			// MultiplyVector applies only the rotation part of the matrix.
			var accel = m_calibrationMatrix.MultiplyVector( accelerator );
			
			return accel;
		}
		
		/// <summary>
		/// Restores per-pitch state and puts the ball back at its start. Only m_consecutiveHit and
		/// m_points survive, and the streak survives only if the target was hit this pitch.
		/// </summary>
		public void Reset()
		{
			playerAnim.Reset();
			m_bIsHit = false;
			m_bReset = false;
			m_bIsThrown = false;
			m_bIsSwinging = false;
            m_missSwinging = false;
			m_hitPoint = 0;
			m_hitDistance = 0;
			m_direction.x = 0;
			m_direction.y = 0;
			m_maxDistance = 0;
			
			// Swipe entry and exit y are reset to mid-screen, while x keeps its previous value.
			m_enterHitArea.y = m_screenHeight/2;
			m_exitHitArea.y = m_screenHeight/2;
			
			NGUITools.SetActive(tweakables.m_hitTarget,true);
			// The target moves to a new random integer x from -50 to 49.
			m_hitTargetVect.x = UnityEngine.Random.Range(-50,50);
			m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
			m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
			tweakables.m_hitTarget.transform.position = m_hitTargetVect;
			tweakables.m_reticule.transform.localPosition = m_reticuleOriginalLocalVector;
			if(!m_targetHit)
			{
				m_consecutiveHit = 1;
			}
			tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit-1).ToString();

			// A finger that went down this pitch and was never released carries over as a press on
			// the next pitch.
			if(m_touching && m_firstTouch)
			{
				tweakables.m_touchingWhileReset = true;
			}
			else
			{
				tweakables.m_touchingWhileReset = false;
			}
			
			calibrateAccelerometer();
			m_bElapsedResetTime = 0;
			m_oldPos.y = 0;
			tweakables.m_swinged = false;
			tweakables.m_swingIsHit = false;
			tweakables.m_forceAppliedToBall = false;
			tweakables.m_timingFeedback.enabled = false;
			tweakables.m_hitFeedback.enabled = false;
			m_targetHit = false;
			m_firstTouch = true;
			tweakables.m_ballHit = false;
			NGUITools.SetActive(tweakables.m_reticule,true);
			m_timeSet = false;
			tweakables.m_hitCoorSend = false;
			tweakables.m_gotEnterHitAreaBool = false;
            tweakables.m_gotExitHitAreaBool = false;
			NGUITools.SetActive(tweakables.m_strikeZone,true);
			
			transform.position = m_vStartPos;
			transform.rotation = Quaternion.identity;
			tweakables.m_smokeParticle.particleEmitter.enabled = false;
			// Puts the rigidbody to sleep after it is repositioned.
			rigidbody.Sleep();
		}
	}
}
