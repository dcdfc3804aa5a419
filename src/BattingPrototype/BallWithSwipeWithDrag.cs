/*
 * Ball physics and scoring for a swipe-and-drag batting mode. It subscribes to GameEventManager
 * for throw, swing and can-throw/can-swing queries. Each frame it reads the mouse from the
 * batter's loaded pose to the button release and turns the swipe angle into m_hitCoor. Once a
 * Swing event arrives and the thrown ball passes the hit-zone minimum, it sets the ball's velocity
 * from hit point, timing and swipe speed. Any collision starts a timer that ends in Reset, which
 * restores ball, batter, labels and the random hit target.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallWithSwipeWithDrag : MonoBehaviour {

	// starting point of the ball. Determined when level starts. parameters based on this
	private Vector3 m_vStartPos;

	// amount of forces appied to the ball when thrown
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
	/// Fraction of the start z; Start multiplies it by m_vStartPos.z to get m_hitZoneMinDistance in
	/// world units.
	/// </summary>
	public float m_hitZoneMinThreshold;
	// maximum time allowed for hitting before earlyswing
	public float m_hitZoneMaxThreshold;
	
	// maximum hit windows for ball
	public float m_grounderMaxThreshold;
	/// <summary>
	/// HitBall tests the hit point against these [min, max) windows in order: grounder, straight
	/// drive, sweet spot, pop fly. The first match wins.
	/// </summary>
	public float m_grounderMinThreshold;
	
	public float m_straightDriveMaxThreshold;
	public float m_straightDriveMinThreshold;
	
	public float m_sweetSpotMaxThreshold;
	public float m_sweetSpotMinThreshold;

	public float m_popFlyMaxThreshold;
	public float m_popFlyMinThreshold;

	// max yaw angle at which the ball will fly going forward
	public float m_maxHitYaw;

	/// <summary>
	/// Seconds between the first collision and the automatic Reset.
	/// </summary>
	public float m_resetOnCollideTime;

	public float m_ballSwipeLimit;
	public float m_hitAreaHorizontalLimit;
	public float m_hitAreaVerticalLimit;

	
	// throwing state variables
	private bool m_bIsHit = false; // has the ball been hit
	private bool m_bIsThrown = false; // has the ball been thrown
	private bool m_bReset = false;
	private bool m_bIsSwinging = false; // is player in middle of swing
	private bool m_missSwinging = false;

	// time count when the object is not reset to the `start state`
	private float m_bElapsedResetTime = 0.0f;

	// hit state variables
	private float m_hitPoint;
	private float m_hitDistance;
	private float m_hitZoneMinDistance;
	private float m_hitZoneMaxDistance;

	// swipe variables
	float m_screenHeight;
	private Vector3 m_mousePosition;

	private float m_swingTime;

	private Vector3 m_deltaPos;
	private Vector3 m_oldPos;
	private Vector3 m_zeroVector;
	private Vector3 m_hitCoordinateVector;

	private bool m_touching;
	private bool m_hitTarget;

	/// <summary>
	/// Set once per pitch in Update from the swipe angle; it lies between the hit zone distances.
	/// </summary>
	public float m_hitCoor;
	/// <summary>
	/// Carries a press that was held during Reset into the next pitch, so Update keeps m_touching
	/// true.
	/// </summary>
	public bool m_touchingWhileReset;
	private bool m_leftToRightSwipe = true;

	private float m_angle;

	// check if player swinged
	public bool m_swinged;

	public bool m_swingIsHit;
	public bool m_forceAppliedToBall;

	private bool m_timeSet;
	/// <summary>
	/// Streak counter starting at 1; the multiplier label shows it minus one.
	/// </summary>
	private int m_consecutiveHit = 1;

	public bool m_gotExitHitAreaBool;
	public bool m_gotLoadAreaBool;
	public bool m_hitCoorSend;

	public float m_yaw;
	/// <summary>
	/// Farthest |z| the ball reached while a non-miss swing is active, truncated to an integer.
	/// </summary>
	private int m_maxDistance;
	private int m_frameCounter;
	private int m_points;


	// game object variables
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
	public GameObject hitTarget;
	public GameObject m_batter;
	public Camera camera1;

	private Vector3 m_userVect;
	private Vector3 m_hitTargetVect;
	private Vector3 m_exitHitArea;
	private Vector3 m_loadArea;

	private float m_exitHitTime;
	private float m_loadAreaTime;

	private float m_startSwingingAngle;

	private Quaternion m_swingingRotation;

	private PlayerAnimationWithDrag playerAnimation;

	void Start () 
	{
		playerAnimation = m_batter.GetComponent<PlayerAnimationWithDrag>();
		m_screenHeight = Screen.height;
		m_vStartPos = transform.position;



		// For example, a threshold of 0.2 with the ball starting at z 20 gives a minimum distance
		// of 4.
		m_hitZoneMinDistance = m_hitZoneMinThreshold * m_vStartPos.z;
		m_hitZoneMaxDistance = m_hitZoneMaxThreshold * m_vStartPos.z;

		// The first zone's colour, with alpha lowered by 0.4, is applied to all eight zones, so
		// they all take its RGB.
		Color backAlpha = m_topRightHorizontalZone.renderer.material.color;
		backAlpha.a -= 0.4f;

		m_topRightHorizontalZone.renderer.material.color = backAlpha;
		m_topRightVerticalZone.renderer.material.color = backAlpha;
		m_topLeftHorizontalZone.renderer.material.color = backAlpha;
		m_topLeftVerticalZone.renderer.material.color = backAlpha;
		
		m_bottomRightHorizontalZone.renderer.material.color = backAlpha;
		m_bottomRightVerticalZone.renderer.material.color = backAlpha;
		m_bottomLeftHorizontalZone.renderer.material.color = backAlpha;
		m_bottomLeftVerticalZone.renderer.material.color = backAlpha;


		m_zeroVector.Set(0, 0, 0);
		m_oldPos.Set(0, 0, 0);
		m_startSwingingAngle = 90;

		m_userVect.Set(0, 0, 0);

		NGUITools.SetActive(hitTarget, true);
		// The int overload of Random.Range returns an integer from -20 to 19.
		m_hitTargetVect.x = Random.Range(-20, 20);
		m_hitTargetVect.y = hitTarget.transform.position.y;
		m_hitTargetVect.z = hitTarget.transform.position.z;

		hitTarget.transform.position = m_hitTargetVect;

		// Handlers are added here and removed in OnDestroy, so a destroyed ball stops receiving
		// events.
		GameEventManager.Swing += new GameEventManager.SwingEventvent(Swing);
		GameEventManager.ThrowBall += new GameEventManager.ThrowBallEvent(ThrowBall);
		GameEventManager.CanThrowBall += new GameEventManager.CanThrowBallEvent(CanThrowBall);
		GameEventManager.CanSwing += new GameEventManager.CanSwingEvent(CanSwing);

		// Reset calls playerAnimation.Reset, so it must come after playerAnimation is fetched
		// above.
		Reset();
	}
	void OnDestroy ()
	{
		GameEventManager.Swing -= new GameEventManager.SwingEventvent(Swing);
		GameEventManager.ThrowBall -= new GameEventManager.ThrowBallEvent(ThrowBall);
		GameEventManager.CanThrowBall -= new GameEventManager.CanThrowBallEvent(CanThrowBall);
		GameEventManager.CanSwing -= new GameEventManager.CanSwingEvent(CanSwing);
	}

	void Update () {

		m_frameCounter++;
		m_mousePosition = Input.mousePosition;
		
		// A fresh press, or one carried over a Reset, marks touching; a release is only handled
		// when neither holds.
		if (Input.GetMouseButtonDown(0) || m_touchingWhileReset)
		{
			m_touching = true;

		}

		else if (Input.GetMouseButtonUp(0))
		{
			m_touching = false;
			m_touchingWhileReset = false;;

			// Only the first release after Reset records the swipe end point and time; Reset
			// clears the flag.
			if (!m_gotExitHitAreaBool)
			{
				m_gotExitHitAreaBool = true;
				m_exitHitArea = m_mousePosition;
				m_exitHitTime = Time.time;
			} 
		}
		// The swipe start is the mouse position on the first frame the batter reports loaded, once
		// per pitch.
		if (playerAnimation.m_batterLoaded && !m_gotLoadAreaBool)
		{
			m_loadArea = m_mousePosition;
			m_gotLoadAreaBool = true;
			m_touchingWhileReset = false;
			m_loadAreaTime = Time.time;

		}

		if (m_gotLoadAreaBool)
		{
			// Until a release happens this pitch, m_exitHitArea still holds the previous x, and y
			// is set by Reset to half the screen height.
			if (m_exitHitArea.x >= m_loadArea.x)
			{
				m_leftToRightSwipe = true;
			}
			else {
				m_leftToRightSwipe = false;
			}
		}
		if (m_gotExitHitAreaBool && !m_hitCoorSend)
		{
			// Swipe angle in degrees from Atan2, in -180..180. For example, load (100,100) and
			// exit (200,200) give 45.
			m_angle = Mathf.Atan2(m_exitHitArea.y - m_loadArea.y, m_exitHitArea.x - m_loadArea.x) * 180 / Mathf.PI;

			if (m_leftToRightSwipe)
			{
				if (m_angle > 0)
				{
					// An upward left-to-right swipe uses input range 0..90 and output range min
					// distance to half the max distance.
					m_hitCoor = Utilities.Remap(m_angle, 0, 90, m_hitZoneMinDistance, m_hitZoneMaxDistance / 2.0f);
				}
				else if (m_angle < 0)
				{
					m_hitCoor = Utilities.Remap(m_angle, -90, 0, m_hitZoneMaxDistance / 2.0f, m_hitZoneMinDistance);
				}
				else {
					// A perfectly horizontal left-to-right swipe maps to half the max distance.
					m_hitCoor = m_hitZoneMaxDistance / 2.0f;
				}		
			}
			else {
				if (m_angle > 0)
				{
					// Right-to-left swipes give angles beyond ±90 and map toward the full max
					// distance.
					m_hitCoor = Utilities.Remap(m_angle, 90, 180, m_hitZoneMaxDistance / 2.0f, m_hitZoneMaxDistance);
				}
				else if (m_angle < 0)
				{
					m_hitCoor = Utilities.Remap(m_angle, -90, -180, m_hitZoneMaxDistance / 2.0f, m_hitZoneMaxDistance);
				}
			}
			// Latches the coordinate so it is computed once per pitch until Reset.
			m_hitCoorSend = true;
		}

		SwingFeedback(m_yaw);

		if (m_swinged && !m_timeSet)
		{
			m_swingTime = Time.time;
			m_timeSet = true;
		}
		// The strike zone is hidden half a second after the swing is first seen.
		if (m_swingTime + 0.5 < Time.time && m_swinged)
		{
			NGUITools.SetActive(m_strikeZone, false);
		}

		if (m_bIsSwinging && !m_missSwinging)
		{
			if (m_maxDistance < Mathf.Abs(m_userVect.z - m_ball.transform.position.z)) {
				// m_userVect is the origin, so this is the ball's |z|; the label shows it with "
				// f".
				m_maxDistance = (int) Mathf.Abs(m_userVect.z - m_ball.transform.position.z);
			}
			m_distanceFeedback.text = m_maxDistance.ToString() + " f";
		}
     
		// Keeps the shadow facing straight down regardless of the ball's spin.
		m_ballShadowTransform.rotation = Quaternion.Euler(90.0f, 0f, 0f);



		// While a reset is pending, the hit check below is skipped.
		if(m_bReset == true) // if reset, the start the count for the reset time
		{
			m_bElapsedResetTime += Time.deltaTime;

			if(m_bElapsedResetTime >= m_resetOnCollideTime){
				Reset();
			}
		}
		else
		{
			// The hit is applied once, on the first frame the thrown, unhit ball drops below the
			// minimum distance after a non-miss swing.
			if(m_bIsThrown == true && m_bIsHit == false && m_bIsSwinging && !m_missSwinging)
			{
				if(transform.position.z < m_hitZoneMinDistance)
				{
					HitBall(m_hitPoint, m_hitDistance);
				}
			}
		}
	}

	private bool CanThrowBall()
	{
		// Answers the CanThrowBall event: true until a throw, then false until Reset.
		return (!m_bIsThrown);
	}
	public bool CanSwing()
	{
		// Answers the CanSwing event: true until a Swing event arrives, then false until Reset.
		return (!m_bIsSwinging);
	}

	private void ThrowBall()
	{

		// Repeat throws are ignored until Reset clears m_bIsThrown.
		if(m_bIsThrown == false && m_ball != null)
		{
			m_bIsThrown = true;

			// reset ball to start pos because he may swing before ball arrives
			transform.position = m_vStartPos;

			// add forces to the ball when m_bIsThrown is set
			rigidbody.AddForce(m_vFastballForce,ForceMode.VelocityChange);
		}
	}

	/// <summary>
	/// Handler for the Swing event; it only stores the data, and Update applies the hit later.
	/// </summary>
	private void Swing(float hitPoint, float distance) {
		// set flag to let us know that player had swung baseball bat

		if (distance > m_hitZoneMaxDistance)
		{
			// A distance beyond the max marks a miss. Update then never calls HitBall and stops
			// tracking distance.
			m_missSwinging = true;
		}
		m_bIsSwinging = true;
		m_hitPoint = hitPoint;
		m_hitDistance = distance;
	}

	private void HitBall(float hitPoint, float distance)
	{
		
		m_bIsHit = true;
	
		// Remap receives distance range min..max and output range +m_maxHitYaw..-m_maxHitYaw, so
		// early and late swings pull to opposite sides.
		float newYaw = Utilities.Remap(distance, m_hitZoneMinDistance, m_hitZoneMaxDistance, m_maxHitYaw, m_maxHitYaw * -1);
		float zDegree = 0.0f;
		// Used when the hit point matches none of the four windows: pitch 0 and magnitude 100.
		float magnitude = 100.0f;

		TimingFeedback(newYaw);

		Vector3 direction = Vector3.forward;
		if(hitPoint >= m_grounderMinThreshold && hitPoint < m_grounderMaxThreshold)
		{
			zDegree = m_grounderPitch;
			magnitude = m_grounderMagnitude;

			direction = Vector3.forward;

		}
		
		else if(hitPoint >= m_straightDriveMinThreshold && hitPoint < m_straightDriveMaxThreshold)
		{
			zDegree = m_straighDrivePitch;
			magnitude = m_straighDriveMagnitude;
		}
		
		else if(hitPoint >= m_sweetSpotMinThreshold && hitPoint < m_sweetSpotMaxThreshold)
		{
			zDegree = m_sweetSpotPitch;
			magnitude = m_sweetSpotMagnitude;

			// Only a sweet-spot hit turns on the smoke trail; Reset turns it off.
			m_smokeParticle.particleEmitter.enabled = true;
		}
		else if (hitPoint >= m_popFlyMinThreshold && hitPoint < m_popFlyMaxThreshold)
		{
			zDegree = m_popFlyPitch;
			magnitude = m_popFlyMagnitude;
		}

		// At or beyond the max distance the velocity is left unchanged.
		if(distance<m_hitZoneMaxDistance){


			// A quarter of the magnitude is fixed. The other three quarters scale with the
			// batter's ready value. A swipe-speed term, in pixels per second divided by 10, is
			// added on top. If load and exit happen at the same time, the swipe-speed term is zero.
			float swipeDuration = m_exitHitTime-m_loadAreaTime;
			float swipeSpeedTerm = swipeDuration != 0f ? (Vector3.Distance(m_loadArea,m_exitHitArea)/swipeDuration)/10 : 0f;
			// For example, with magnitude 40, ready value 0.5 and a 300-pixel swipe over 0.5 s,
			// the force is 10 + 15 + 60 = 85.
			float totalForce = ((magnitude/4)+(magnitude*3/4*playerAnimation.m_playerNotReadyPosition) + swipeSpeedTerm);
			// Pitch rotates about x and yaw about y, and the rotated direction is then scaled by
			// the total force.
			direction = (Quaternion.Euler(zDegree, newYaw, 0) * direction * totalForce);
			rigidbody.velocity = direction;
		}
		
	}

	
	/// <summary>
	/// Hitting the object named "HitTarget" scores 1000 times the streak. The first consecutive hit
	/// gives 1000 and the second 2000, with the label reading x 1 then x 2.
	/// </summary>
	void OnCollisionEnter (Collision collision){
		// reset when touched something
		if (collision.gameObject.name == "HitTarget") {
			m_hitTarget = true;
			NGUITools.SetActive(hitTarget, false);
			m_points += (1000 * m_consecutiveHit);
			m_pointsFeedback.text = "" + m_points;
			m_consecutiveHit++;
			m_multipliarFeedback.text = "x "+(m_consecutiveHit-1);

		}
		// Only the first collision starts the timer; later ones do not restart it.
		if(m_bReset == false){
			m_bReset = true;
			m_bElapsedResetTime = 0.0f;
		}
	}

	void TimingFeedback(float yaw)
	{
		m_timingFeedback.enabled = true;

		// |yaw| up to 25 is perfect, between 25 and 45 is good, and 45 or more, including exactly
		// ±45, is bad.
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

	void SwingFeedback(float yaw)
	{
		if (m_swinged)
		{
			m_hitFeedback.enabled = true;

			// m_yaw holds a z distance, so it is compared with the hit zone distances, not angles.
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
				m_hitFeedback.text = "";
			}
		}
	}

	public void Reset()
	{
		// The batter is reset first; the per-pitch flags follow.
		playerAnimation.Reset();

		m_bIsHit = false;
		m_bReset = false;
		m_bIsThrown = false;
		m_bIsSwinging = false;
		m_missSwinging = false;
		m_hitPoint = 0.0f;
		m_hitDistance = 0.0f;

		NGUITools.SetActive(hitTarget, true);
		// The target is moved to a random integer x from -50 to 49 and shown again.
		m_hitTargetVect.x = Random.Range(-50, 50);
		m_hitTargetVect.y = hitTarget.transform.position.y;
		m_hitTargetVect.z = hitTarget.transform.position.z;
		hitTarget.transform.position = m_hitTargetVect;

		m_maxDistance = 0;
		// The streak survives only if the pitch just ended hit the target.
		if (!m_hitTarget)
		{
			m_consecutiveHit = 1;
		}
		m_multipliarFeedback.text = "x "+(m_consecutiveHit-1);




		// If the button is still down, the press is carried into the next pitch through
		// m_touchingWhileReset.
		if(m_touching)
		{
			m_touchingWhileReset = true;
		}
		else
		{
			m_touchingWhileReset = false;
		}
		m_bElapsedResetTime = 0.0f;
		m_timingFeedback.enabled = false;
		m_hitFeedback.enabled = false;

		m_oldPos.y = 0 ;
		m_swinged = false;
		m_swingIsHit = false;
		m_forceAppliedToBall = false;
		m_timeSet = false;
		NGUITools.SetActive(m_strikeZone, true);
		m_hitTarget = false;

		m_gotExitHitAreaBool = false;
		m_gotLoadAreaBool = false;
		m_hitCoorSend = false;

		m_exitHitArea.y = m_screenHeight / 2.0f ; // to let ball know if the player is done with swipe

		// reset batter to the initial position
		m_startSwingingAngle = 90.0f;
		m_swingingRotation = Quaternion.Euler(0, m_startSwingingAngle, 0.0f); // the batreference to the initial swing position
		m_batter.transform.rotation = m_swingingRotation;

		// reset ball
		transform.position = m_vStartPos;
		transform.rotation = Quaternion.identity;

		m_smokeParticle.particleEmitter.enabled = false;
		
		// Sleep stops the rigidbody until the next throw's force wakes it.
		rigidbody.Sleep();
	}
}

}
