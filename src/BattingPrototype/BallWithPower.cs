/*
 * Runs one batting round on the ball: throws a pitch, lets the player charge a power bar and aim a
 * hit marker, launches the ball when a swing lands, and scores hits on a target. GameEventManager
 * events feed in throw and swing requests, and the flags m_bIsThrown, m_bIsSwinging,
 * m_missSwinging and m_bIsHit gate each step. Update reads mouse input, fills the bar and fires
 * HitBall once the thrown ball's z drops below the hit zone. HitBall picks launch pitch and speed
 * from the stored hit point, scaled by the bar's fill. Any collision starts a timer that ends in
 * Reset, which restores the pre-pitch state.
 */
using UnityEngine;
using System;
namespace BattingPrototype{
	public class BallWithPower : MonoBehaviour
	{		private static readonly float m_ballIndicatorLimit = 100;
		/// <summary>
		/// The bar gains this much per frame, not per second, so charge speed follows the frame
		/// rate.
		/// </summary>
		private static readonly float m_powerUpSpeed = 0.025f;
		/// <summary>
		/// Set in Start; ThrowBall and Reset move the ball back here, and the hit zone distances
		/// scale from its z.
		/// </summary>
		private Vector3 m_vStartPos;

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
		/// Multipliers of the start z. For example, a start z of 60 and a min threshold of 0.1 give
		/// a hit zone minimum of 6.
		/// </summary>
		public float m_hitZoneMinThreshold;
		public float m_hitZoneMaxThreshold;
		
		/// <summary>
		/// HitBall tests the hit point against these bands in order: grounder, straight drive,
		/// sweet spot, pop fly. Each min is inclusive and each max exclusive, and the first match
		/// wins.
		/// </summary>
		public float m_grounderMaxThreshold;
		public float m_grounderMinThreshold;
		
		public float m_straightDriveMaxThreshold;
		public float m_straightDriveMinThreshold;

		public float m_sweetSpotMaxThreshold;
		public float m_sweetSpotMinThreshold;
		
		public float m_popFlyMaxThreshold;
		public float m_popFlyMinThreshold;
		
		public float m_maxHitYaw;
		
		/// <summary>
		/// Seconds from the first collision until Reset runs.
		/// </summary>
		public float m_resetOnCollideTime;

		/// <summary>
		/// Stays true until the mouse is released after a Reset, so only one press charges per
		/// pitch.
		/// </summary>
		private bool m_firstTouch = true;
		/// <summary>
		/// The first charging frame uses a zero delta, because m_oldPos.y starts at 0 and would
		/// otherwise count as a jump of the whole screen height.
		/// </summary>
		private bool m_firstUserInput = true;
		
		private bool m_bIsHit       = false;
		private bool m_bIsThrown    = false;
		private bool m_bReset       = false;
		private bool m_bIsSwinging  = false;
		private bool m_missSwinging = false;
		
		private float m_bElapsedResetTime;
		
		private float m_hitPoint;
		private float m_hitDistance;
		
		private float m_hitZoneMinDistance;
		private float m_hitZoneMaxDistance;

		private Vector3 m_mousePosition;
		private Vector3 m_deltaPos;
		private Vector3 m_oldPos;
		
		private Vector3 world;
		private Vector3 m_zeroVector;
		private Vector3 m_hitCoordinateVector;
		/// <summary>
		/// Only its y is ever set, so clamping also puts the marker at local x and z of 0.
		/// </summary>
		private Vector3 m_hitCoorTempVect;
		private Vector3 temp;
		private bool m_touching = false;
		private bool m_hitTarget = false;
		/// <summary>
		/// Carries a press that is still held through Reset, so the next Update treats it as a new
		/// press.
		/// </summary>
		private bool m_touchingWhileReset = false;
		
		public bool m_swinged = false;
		public bool m_swingIsHit = false;
		public bool m_forceAppliedToBall = false;
		private bool m_timeSet = false;
		public bool m_powerBarFull = false;
		
		public float m_yaw;

		private float m_accuracy;
		private float m_swingTime;
		/// <summary>
		/// The furthest z distance from m_userVect, which is only ever zero, truncated to whole
		/// units.
		/// </summary>
		private int m_maxDistance = 0;
		private int m_frameCounter = 0;
		private int m_points = 0;
		/// <summary>
		/// The label shows this minus one, the count of target hits in a row.
		/// </summary>
		private int m_consecutiveHit = 1;
		
		public Transform m_ballShadowTransform;
		public ParticleEmitter m_smokeParticle;
		
		private Vector3 m_userVect;
		private Vector3 m_hitTargetVect;
		
		public UIPanel m_thumbLocation;
		
		public UISprite m_emptyPowerBar;
		public UIFilledSprite m_powerBar;
		public UISprite m_ballIndicator;
		public UISlicedSprite m_hitCoor;
		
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
		public GameObject hitTarget;
		public GameObject m_batter;

		public Camera camera1;
		
		private PlayerAnimationWithPower playerAnim;

		void Awake()
		{
			// Hides the power UI before the first frame; Update shows it only while charging.
			m_emptyPowerBar.enabled = false;
			m_powerBar.enabled = false;
			m_hitCoor.enabled = false;
			m_ballIndicator.enabled = false;
		}
		
		// Use this for initialization
		void Start () 
		{	
			// Must be set before the Reset call at the end of Start, because Reset calls
			// playerAnim.Reset.
			playerAnim = m_batter.GetComponent<PlayerAnimationWithPower>();
			
			m_vStartPos = this.transform.position;
			
			m_hitZoneMinDistance = m_hitZoneMinThreshold * m_vStartPos.z;
			m_hitZoneMaxDistance = m_hitZoneMaxThreshold * m_vStartPos.z;
			
			Color color;
			
			// The top right zone's color, with its alpha lowered by 0.4, is applied to all eight
			// zone materials.
			color = m_topRightHorizontalZone.renderer.material.color;
			color.a -= 0.4f;
			m_topRightHorizontalZone.renderer.material.color = color;
			m_topRightVerticalZone.renderer.material.color = color;
			m_topLeftHorizontalZone.renderer.material.color = color;
			m_topLeftVerticalZone.renderer.material.color = color;
			m_bottomRightHorizontalZone.renderer.material.color = color;
			m_bottomRightVerticalZone.renderer.material.color = color;
			m_bottomLeftHorizontalZone.renderer.material.color = color;
			m_bottomLeftVerticalZone.renderer.material.color = color;
			
			m_zeroVector.Set(0,0,0);
			m_oldPos.Set(0,0,0);
			m_accuracy = 1.0f;
			
			m_userVect.Set(0,0,0);
			
			NGUITools.SetActive(hitTarget, true);
			m_hitTargetVect.x = UnityEngine.Random.Range(-20, 20);
			m_hitTargetVect.y = hitTarget.transform.position.y;
			m_hitTargetVect.z = hitTarget.transform.position.z;
			hitTarget.transform.position = m_hitTargetVect;

			// Removed in OnDestroy so the static events stop calling into a destroyed ball.
			GameEventManager.Swing        += Swing;
			GameEventManager.ThrowBall    += ThrowBall;
			GameEventManager.CanThrowBall += CanThrowBall;
			GameEventManager.CanSwing     += CanSwing;
		
			this.Reset();
		}
		
		void OnDestroy()
		{
			GameEventManager.Swing        -= Swing;
			GameEventManager.ThrowBall    -= ThrowBall;
			GameEventManager.CanThrowBall -= CanThrowBall;
			GameEventManager.CanSwing     -= CanSwing;
		}
		
		// Update is called once per frame
		void Update () 
		{
			m_frameCounter++;
			
			m_mousePosition = Input.mousePosition;
			
	        // A new press, or one carried over from Reset, starts touching; on the first touch the
	        // thumb marker moves to the pointer's world point.
	        if (Input.GetMouseButtonDown(0) || m_touchingWhileReset)
			{
				m_touchingWhileReset = false;
				m_touching = true;
				if(m_firstTouch == true)
				{
					this.world = camera1.ScreenToWorldPoint(m_mousePosition);
					m_thumbLocation.transform.position = this.world;
				}
				
	        }
			else if (Input.GetMouseButtonUp(0))
			{
				m_touching = false;
				m_firstTouch = false;
				m_touchingWhileReset = false;
			}
			
			if (m_touching)
			{
				// Charging happens only on the first press, before any swing, and while the bar is
				// not full.
				if(m_firstTouch == true && CanSwing() && m_powerBar.fillAmount != 1)
				{
					// The hit marker follows the pointer's vertical movement since the last frame.
					m_deltaPos.y = m_mousePosition.y - m_oldPos.y;
					m_oldPos.y   = m_mousePosition.y;
					
					if(m_firstUserInput == true)
					{
						m_hitCoordinateVector.y = 0;
						m_firstUserInput = false;
					}
					else
					{
						m_hitCoordinateVector.y = m_deltaPos.y;
					}

					// The marker moves if the step stays inside ±100, and otherwise snaps to the
					// limit. For example, y 95 with a delta of 10 gives 105, so it is set to 100.
					if(m_hitCoor.transform.localPosition.y + m_hitCoordinateVector.y <= m_ballIndicatorLimit && m_hitCoor.transform.localPosition.y + m_hitCoordinateVector.y >= -m_ballIndicatorLimit)
					{
						m_hitCoor.transform.localPosition += m_hitCoordinateVector;
					}
					else if(m_hitCoor.transform.localPosition.y + m_hitCoordinateVector.y > m_ballIndicatorLimit)
					{
						m_hitCoorTempVect.y = m_ballIndicatorLimit;
						m_hitCoor.transform.localPosition = m_hitCoorTempVect;
					}
					else if(m_hitCoor.transform.localPosition.y + m_hitCoordinateVector.y < -m_ballIndicatorLimit)
					{
						m_hitCoorTempVect.y = -m_ballIndicatorLimit;
						m_hitCoor.transform.localPosition = m_hitCoorTempVect;
					}
					
					m_emptyPowerBar.enabled = true;
					m_powerBar.enabled = true;
					m_hitCoor.enabled = true;
					m_ballIndicator.enabled = true;
					
					// From 0 the bar takes about 32 frames at 0.025 to pass 0.8, then about 40
					// frames at 0.005 to reach 1.
					if(m_powerBar.fillAmount <= 1)
					{
						if(m_powerBar.fillAmount > 0.8f)
						{
							m_powerBar.fillAmount += m_powerUpSpeed / 5;
						}
						else
						{
							m_powerBar.fillAmount += m_powerUpSpeed;
						}
					}
					else
					{
						m_accuracy += m_powerUpSpeed;
					}
				}
				else
				{
					// Touching while charging is not allowed hides the power UI.
					m_emptyPowerBar.enabled = false;
					m_powerBar.enabled = false;
					m_hitCoor.enabled = false;
					m_ballIndicator.enabled = false;
				}
				
			}
			
			// The full flag is also passed to the animation component; the one here is cleared
			// only in Reset.
			if(m_powerBar.fillAmount >= 1.0)
			{
				playerAnim.m_powerBarFull = true;
				m_powerBarFull = true;
			}
				
			SwingFeedback(m_yaw);
			// The swing time is recorded once per pitch; half a second later the bar and strike
			// zone are hidden.
			if(m_swinged == true && m_timeSet == false)
			{
				m_swingTime = Time.time;
				m_timeSet = true;
			}
			if(m_swingTime + 0.5 < Time.time && m_swinged == true)
			{
				m_emptyPowerBar.enabled = false;
				m_powerBar.enabled = false;
				m_hitCoor.enabled = false;
				m_ballIndicator.enabled = false;
				NGUITools.SetActive(m_strikeZone, false);
			}

			// Only a swing that was not a miss updates the distance label.
			if(m_bIsSwinging == true && m_missSwinging == false)
			{
				if(m_maxDistance < Mathf.Abs(m_userVect.z - m_ball.transform.position.z))
				{
					m_maxDistance = (int)Mathf.Abs(m_userVect.z - m_ball.transform.position.z);
				}
				
	      		m_distanceFeedback.text = m_maxDistance.ToString() + " f";	
			}

			// Keeps the shadow fixed at 90 degrees on x whatever the ball's rotation.
			m_ballShadowTransform.rotation = Quaternion.Euler(90, 0, 0);

			if (m_bReset == true)
			{
				m_bElapsedResetTime += Time.deltaTime;
				
				if (m_bElapsedResetTime >= m_resetOnCollideTime)
				{
					this.Reset();
				}
			}
			else if (m_bIsThrown  == true &&
			    m_bIsHit     == false &&
				m_bIsSwinging == true &&
				m_missSwinging == false)
			{
				// m_bIsHit is set inside HitBall, so this fires once per pitch.
				if (transform.position.z < m_hitZoneMinDistance)
				{
					this.HitBall(m_hitPoint, m_hitDistance);
				}
			}
		}
		
		private bool CanThrowBall()
		{
			return(m_bIsThrown == false);
		}
		
		public bool CanSwing()
		{
			return (m_bIsSwinging == false);
		}
		
		private void ThrowBall()
		{
			// Only one throw per pitch. VelocityChange adds m_vFastballForce as velocity, whatever
			// the mass.
			if (m_bIsThrown == false && m_ball != null)
			{
				m_bIsThrown  = true;
				transform.position = m_vStartPos;
				rigidbody.AddForce(m_vFastballForce, ForceMode.VelocityChange);
			}
		}
		
		private void Swing(float hitPoint, float distance)
		{
			// A swing beyond the hit zone still sets m_bIsSwinging, which stops charging, but it
			// never reaches HitBall.
			if (distance > m_hitZoneMaxDistance)
			{
				m_missSwinging = true;
			}
			
			m_bIsSwinging = true;
			m_hitPoint    = hitPoint;
			m_hitDistance = distance;
		}
		
		private void HitBall(float hitPoint, float distance)
		{
			m_bIsHit = true;
			
			// Utilities.Remap gets the distance with the hit zone range and ±m_maxHitYaw;
			// TimingFeedback grades the result.
			float yaw = Utilities.Remap(distance, m_hitZoneMinDistance, m_hitZoneMaxDistance, m_maxHitYaw, -m_maxHitYaw);
			float pitch = 0;
			float magnitude = 100.0f;
			
			this.TimingFeedback(yaw);
			
			Vector3 hitVelocity = Vector3.forward;
	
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
				// The smoke stays on until Reset disables it.
				m_smokeParticle.particleEmitter.enabled = true;
				 
			}
			else if (hitPoint >= m_popFlyMinThreshold && hitPoint < m_popFlyMaxThreshold)
			{
				pitch = m_popFlyPitch;
				magnitude = m_popFlyMagnitude;
			}
			
			// A distance exactly equal to the max passes Swing but gets no velocity here.
			if (distance < m_hitZoneMaxDistance)
			{
				// The rotation keeps the length of the forward vector, so the speed is magnitude
				// times fill. For example, 100 × 0.5 gives 50.
				hitVelocity = (Quaternion.Euler(pitch, yaw, 0) * hitVelocity) * magnitude * m_powerBar.fillAmount;
				
				rigidbody.velocity = hitVelocity;
			}
		}
		
		void OnCollisionEnter(Collision collision)
		{
			// The name must match exactly. Points are 1000 times the streak: 1000, then 2000, and
			// so on.
			if(collision.gameObject.name == "HitTarget")
			{
				m_hitTarget = true;
				NGUITools.SetActive(hitTarget, false);
				m_points += 1000 * m_consecutiveHit;
				m_pointsFeedback.text = m_points.ToString();
				m_consecutiveHit++;
				m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			}
			// Only the first collision starts the timer; later ones do not restart it.
			if (m_bReset == false)
			{
				m_bReset = true;
				m_bElapsedResetTime = 0.0f;
			}
		}
	
		void TimingFeedback(float yaw)
		{
			m_timingFeedback.enabled = true;
			// |yaw| up to 25 is perfect, between 25 and 45 is good, and 45 or more is bad.
			if(yaw >= -25  && yaw <= 25)
			{
				m_timingFeedback.color = Color.green;
				m_timingFeedback.text = "Perfect Timing";
			}
			else if((yaw > -45 && yaw < -25 || yaw < 45 && yaw > 25))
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
		
		void SwingFeedback(float yaw)
		{
			
			if(m_swinged == true)
			{
					m_hitFeedback.enabled = true;
					// Compares the yaw against the hit zone distances; any value in between clears
					// the text.
					if(yaw >= m_hitZoneMaxDistance)
					{
						m_hitFeedback.text = "Early Swing";
					}
					else if(yaw <= m_hitZoneMinDistance)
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
			// Resets the animation first, then this component's own state.
			playerAnim.Reset();
			
			m_bIsHit       = false;
			m_bReset       = false;
			m_bIsThrown    = false;
			m_bIsSwinging  = false;
			m_missSwinging = false;
			
			m_hitPoint    = 0;
			m_hitDistance = 0;
			
			NGUITools.SetActive(hitTarget, true);
			// With int arguments Random.Range excludes the max, so x falls from -50 to 49.
			m_hitTargetVect.x = UnityEngine.Random.Range(-50, 50);
			m_hitTargetVect.y = hitTarget.transform.position.y;
			m_hitTargetVect.z = hitTarget.transform.position.z;
			hitTarget.transform.position = m_hitTargetVect;
	
			m_maxDistance = 0;
			
			// Puts the hit marker back on the ball indicator.
			m_hitCoor.transform.position = m_ballIndicator.transform.position;
			
			// The streak survives only if this pitch hit the target; m_hitTarget is read here
			// before it is cleared below.
			if(m_hitTarget == false)
			{
				m_consecutiveHit = 1;
			}
			m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();
			
			if(m_touching == true)
			{
				m_touchingWhileReset = true;
			}
			else
			{
				m_touchingWhileReset = false;
			}
			
			m_bElapsedResetTime  = 0.0f;
			m_timingFeedback.enabled = false;
			m_hitFeedback.enabled = false;
			m_powerBarFull = false;
			
			m_powerBar.fillAmount = 0;
			
			m_hitCoordinateVector.Set(0,0,0);
	
			m_emptyPowerBar.enabled = false;
			m_powerBar.enabled = false;
			m_hitCoor.enabled = false;
			m_ballIndicator.enabled = false;
			
			m_oldPos.y = 0;
			m_swinged = false;
			m_swingIsHit = false;
			m_forceAppliedToBall  = false;
			m_timeSet = false;
			NGUITools.SetActive(m_strikeZone, true);
			
			m_firstUserInput = true;
			m_hitTarget = false;
			m_firstTouch = true;
			m_accuracy = 1.0f;
			transform.position = m_vStartPos;
			transform.rotation = Quaternion.identity;
			
			m_smokeParticle.particleEmitter.enabled = false;
			
			// The rigidbody sleeps at the start position until ThrowBall adds force.
			rigidbody.Sleep();
		}
	}
}
