/*
 * Drives one pitch-and-swing cycle for a batting prototype, attached to the ball object. Start
 * caches the start position, turns the hit-zone fractions into distances, sets up the colours and
 * subscribes to the GameEventManager events, then calls Reset. ThrowBall launches the ball, and
 * while the button is held Update drags the reticule inside the strike-zone borders. Swing records
 * the hit point and distance, and Update calls HitBall once the ball passes the hit zone, where
 * the ball's velocity is set from bands of hit point and distance. A collision starts a timer that
 * ends in Reset, which clears the shared per-pitch flags; hitting the target adds points with a
 * streak multiplier.
 */
using UnityEngine;
using System;

namespace BattingPrototype{

public class BallWithReticule : MonoBehaviour{

/// <summary>
/// Inspector values and scene references; the flags m_swinged, m_touchingWhileReset and m_ballHit
/// are also written at runtime by this class and read back each frame.
/// </summary>
[Serializable]
    public class Tweakables{
		//VALUES PARA EL MOVIMIENTO DE LA BOLA
        public Vector3 m_vFastballForce;

		//VALORES PARA CONSEGUIR DIRECCION DE LA BOLA
		public float m_grounderPitch;
		public float m_grounderMagnitude;
		public float m_straighDrivePitch;
		public float m_straighDriveMagnitude;
		public float m_sweetSpotPitch;
		public float m_sweetSpotMagnitude;
		public float m_popFlyPitch;
		public float m_popFlyMagnitude;
		/// <summary>
		/// The two hit-zone thresholds are fractions of the start z, turned into distances in
		/// Start; with a start z of 60, a min of 0.1 and a max of 0.3, the window runs from 6 to
		/// 18.
		/// </summary>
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

		/// <summary>
		/// Seconds counted from the first collision until Reset runs.
		/// </summary>
		public float m_resetOnCollideTime;

		// VALORES PARA CONSEGUIR ZONA DE GOLPE
		public float m_hitZoneMinDistance;
		public float m_hitZoneMaxDistance;
		public float m_yaw;

		/// <summary>
		/// Set by Reset when the button is still held, so Update treats the next frame as a fresh
		/// press.
		/// </summary>
		public bool m_touchingWhileReset;
		public bool m_swinged;
		public bool m_swingIsHit;
		public bool m_forceAppliedToBall;
		public bool m_ballHit;

		//REFERENCIAS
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

	private bool m_bIsHit = false;
	private bool m_bIsThrown = false;
	private bool m_bReset = false;
	private bool m_bIsSwinging = false;
	private bool m_missSwinging = false;
	private bool m_touching = false;
	private bool m_firstTouch = true;
	private bool m_firstUserInput = true;
	private bool m_targetHit = false;

	private bool m_timeSet = false;
	//VALORES
	private Vector3 m_vStartPos;
	private Vector3 m_vFastballForceFirstInput;
	private Vector3 m_tempPos;
	private Vector3 m_mousePosition;
	private Vector3 m_deltaPos;
	private Vector3 m_oldPos;
	private Vector3 m_zeroVector;
	private Vector3 m_reticuleVector;
	private Vector3 m_reticuleTempVector;
	private Vector3 m_reticuleInvisibleTempVector;
	private Vector3 m_reticuleOriginalLocalVector;
	private Vector3 m_userVect;
	private Vector3 m_hitTargetVect;
	private float m_bElapsedResetTime = 0f;
	private float m_hitPoint;
	private float m_hitDistance;
	private float m_swingTime;
	/// <summary>
	/// Farthest z distance of the ball, stored as a truncated int for the label.
	/// </summary>
	private int m_maxDistance = 0;
	private int m_frameCounter = 0;
	private int m_points = 0;
	/// <summary>
	/// Starts at 1 and is both the score multiplier and, minus one, the streak shown on screen.
	/// </summary>
	private int m_consecutiveHit = 1;

	//ANIMATION
	private PlayerAnimation playerAnim;

	/// <summary>
	/// m_vStartPos must be read before the hit-zone distances are computed, and playerAnim must be
	/// set before the Reset call at the end.
	/// </summary>
	void Start () 
	{
		playerAnim = tweakables.m_batter.GetComponent<PlayerAnimation>();

		m_vStartPos = this.transform.position;

		tweakables.m_hitZoneMinDistance = tweakables.m_hitZoneMinThreshold * m_vStartPos.z;
		tweakables.m_hitZoneMaxDistance = tweakables.m_hitZoneMaxThreshold * m_vStartPos.z;

		m_zeroVector.Set (0f, 0f, 0f);
		m_oldPos.Set (0f,0f,0f);
		m_userVect.z = 0f;

		NGUITools.SetActive(tweakables.m_hitTarget, true);
		
		m_reticuleOriginalLocalVector = tweakables.m_reticule.transform.localPosition;
        m_reticuleTempVector.z = tweakables.m_reticule.transform.position.z;

		// The int overload of Random.Range excludes its maximum, so x lands in -20..19; Reset
		// later uses -50..49.
		m_hitTargetVect.x = UnityEngine.Random.Range(-20,20);
		m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
		m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
		tweakables.m_hitTarget.transform.position = m_hitTargetVect;

		// An alpha of 1 gives the reticule 0.4 and the border zones 0.6, and the invisible
		// reticule gets 0, so it still collides but is not seen.
		Color zoneColor = tweakables.m_reticule.renderer.material.color;
		zoneColor.a-=0.6f;
		tweakables.m_reticule.renderer.material.color = zoneColor;
		zoneColor.a+=0.2f;
		tweakables.m_topRightHorizontalZone.renderer.material.color = zoneColor;
		tweakables.m_topRightVerticalZone.renderer.material.color = zoneColor;
		tweakables.m_topLeftHorizontalZone.renderer.material.color = zoneColor;
		tweakables.m_topLeftVerticalZone.renderer.material.color = zoneColor;
		tweakables.m_bottomRightHorizontalZone.renderer.material.color = zoneColor;
		tweakables.m_bottomRightVerticalZone.renderer.material.color = zoneColor;
		tweakables.m_bottomLeftHorizontalZone.renderer.material.color = zoneColor;
		tweakables.m_bottomLeftVerticalZone.renderer.material.color = zoneColor;
		zoneColor.a = 0;
		tweakables.m_reticuleInvisible.renderer.material.color = zoneColor;

		//REGISTER TO GAME EVENTS
		GameEventManager.Swing += new GameEventManager.SwingEventvent(Swing);
		GameEventManager.ThrowBall += new GameEventManager.ThrowBallEvent(ThrowBall);
		GameEventManager.CanThrowBall += new GameEventManager.CanThrowBallEvent(CanThrowBall);
		GameEventManager.CanSwing += new GameEventManager.CanSwingEvent(CanSwing);
		//END REGISTER TO GAME EVENTS

		Reset ();	
	}

	void Update () 
	{
		m_frameCounter ++;
		m_mousePosition = Input.mousePosition;


		// The z of the mouse position is the depth passed to ScreenToWorldPoint, here the distance
		// from the camera to the reticule plane, so the drag maps onto that plane.
		m_mousePosition.z = tweakables.m_reticule.transform.position.z - Camera.main.transform.position.z;

		//CHEQUEO SI EL USUARIO TOCA
		if(Input.GetMouseButtonDown(0) || tweakables.m_touchingWhileReset == true){
			tweakables.m_touchingWhileReset = false;
			m_touching = true;
		}
		else if(Input.GetMouseButtonUp(0)){
			m_touching = false;
			m_firstTouch = false;
			tweakables.m_touchingWhileReset = false;
		}
		//FIN CHEQUEADO

		if (m_touching == true && m_firstTouch == true && CanSwing() == true) 
		{
			// Movement is the world-space change since the last frame; m_oldPos starts at zero, so
			// the first frame's delta would jump, and m_firstUserInput zeroes it instead.
			m_deltaPos.x = Camera.main.ScreenToWorldPoint(m_mousePosition).x - m_oldPos.x;
			m_deltaPos.y = Camera.main.ScreenToWorldPoint(m_mousePosition).y - m_oldPos.y;
			m_oldPos.x = Camera.main.ScreenToWorldPoint(m_mousePosition).x;
			m_oldPos.y = Camera.main.ScreenToWorldPoint(m_mousePosition).y;

			if(m_firstUserInput == true){
				m_reticuleVector.x = 0;
				m_reticuleVector.y = 0;
				m_firstUserInput = false;
			}
			else{
				m_reticuleVector.x = m_deltaPos.x;
				m_reticuleVector.y = m_deltaPos.y;
			}

			//Checkeo si se sale de la zona de strike (DERECHA)
			if(tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x > tweakables.m_topRightVerticalZone.transform.position.x)
			{
				// If the move would push the reticule's edge past the inner edge of the right
				// border, it is pinned there; a border at x 5 with extents 0.2 and a reticule with
				// extent 1 pins it at 3.8.
				m_reticuleTempVector.x = tweakables.m_topRightVerticalZone.transform.position.x -  
				tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_topRightVerticalZone.renderer.bounds.extents.x;
			}
			//Checkeo si se sale de la zona de strike (IZQUIERDA)
			else if(tweakables.m_reticule.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x + m_reticuleVector.x < tweakables.m_bottomLeftVerticalZone.transform.position.x)
			{
				// Mirror case: the reticule is pinned just inside the left border.
				m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
			}
			else{
				// Inside the borders the delta is applied as-is.
				m_reticuleTempVector.x = tweakables.m_reticule.transform.position.x;
				m_reticuleTempVector.x += m_reticuleVector.x;
			}

			//Checkeo si se sale de la zona de strike (ARRIBA)
			if(tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y > tweakables.m_topRightHorizontalZone.transform.position.y)
			{
				// Vertical pinning against the top border, the same way as on the right.
				m_reticuleTempVector.y = tweakables.m_topRightHorizontalZone.transform.position.y - 
				tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y;
			}
			//Checkeo si se sale de la zona de strike (ABAJO)
			else if(tweakables.m_reticule.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y + m_reticuleVector.y < tweakables.m_bottomLeftHorizontalZone.transform.position.y)
			{
				// Pinned just above the bottom border.
				m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
			}
			else{
				m_reticuleTempVector.y =  tweakables.m_reticule.transform.position.y;
				m_reticuleTempVector.y += m_reticuleVector.y;
			}

			// z keeps the value captured in Start, so only x and y follow the finger.
			tweakables.m_reticule.transform.position = m_reticuleTempVector;

			m_reticuleInvisibleTempVector = m_reticuleTempVector;
			// While the ball is inside the hit window, the invisible reticule moves to the ball's
			// z so the trigger in OnTriggerEnter can register contact; m_userVect.z stays 0, so
			// this compares the ball's z itself.
			if(((tweakables.m_ball.transform.position.z - m_userVect.z) < tweakables.m_hitZoneMaxDistance) && ((tweakables.m_ball.transform.position.z - m_userVect.z) > tweakables.m_hitZoneMinDistance))
			{
				m_reticuleInvisibleTempVector.z = tweakables.m_ball.transform.position.z;
			}
			else{
				m_reticuleInvisibleTempVector.z = tweakables.m_reticuleInvisible.transform.localPosition.z;
			}

			tweakables.m_reticuleInvisible.transform.position = m_reticuleInvisibleTempVector;

		}

		// Compares tweakables.m_yaw with the hit-zone distances each frame, but only shows text
		// once m_swinged is set.
		SwingFeedback(tweakables.m_yaw);
		// The swing time is stamped once per pitch; Reset clears m_timeSet.
		if(tweakables.m_swinged == true && m_timeSet == false)
		{
			m_swingTime = Time.time;
			m_timeSet = true;
		}

		// Half a second after the swing, the reticule and the strike zone are hidden until Reset
		// shows them again.
		if((m_swingTime + 0.5) < Time.time  && tweakables.m_swinged == true)
		{
			NGUITools.SetActive(tweakables.m_reticule,false);
			NGUITools.SetActive(tweakables.m_strikeZone,false);
		}
		
		// Only a swing inside the window tracks the farthest distance the ball reaches.
		if(m_bIsSwinging == true && m_missSwinging == false)
		{
			if(m_maxDistance < Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z))
			{
				m_maxDistance = (int)Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z);
			}
			tweakables.m_distanceFeedback.text = (m_maxDistance).ToString() + " f";
		}


		// Rotation is forced each frame, so the shadow keeps facing down while the ball spins.
		tweakables.m_ballShadowTransform.rotation = Quaternion.Euler(90f, 0f, 0f);

		// After a collision the timer runs, and no hit check happens until Reset.
		if(m_bReset){
			m_bElapsedResetTime += Time.deltaTime;
			if(m_bElapsedResetTime >= tweakables.m_resetOnCollideTime){
				Reset();
			}
		}
		else if(m_bIsThrown && !m_bIsHit){
			if(m_bIsSwinging == true && m_missSwinging == false)
			{
				// Hits only while a swing inside the hit window is active.
				if(transform.position.z < tweakables.m_hitZoneMinDistance)
				{
					// m_bIsHit is set inside HitBall, so this fires once per pitch.
					HitBall(m_hitPoint, m_hitDistance);
				}
			}
		}
	}

	void OnDestroy()
	{
		GameEventManager.Swing -= new GameEventManager.SwingEventvent(Swing);
		GameEventManager.ThrowBall -= new GameEventManager.ThrowBallEvent(ThrowBall);
		GameEventManager.CanThrowBall -= new GameEventManager.CanThrowBallEvent(CanThrowBall);
		GameEventManager.CanSwing -= new GameEventManager.CanSwingEvent(CanSwing);
	}

	//EVENTS
	private bool CanThrowBall(){
		return !m_bIsThrown;
	}

	/// <summary>
	/// Also gates reticule dragging in Update; it stays false from Swing until Reset.
	/// </summary>
	public bool CanSwing(){
		return !m_bIsSwinging;
	}

	/// <summary>
	/// VelocityChange ignores mass, so the ball always leaves at exactly m_vFastballForce from the
	/// start position.
	/// </summary>
	private void ThrowBall(){
		if(m_bIsThrown == false && tweakables.m_ball != null)
		{
			m_bIsThrown = true;
			transform.position = m_vStartPos;
			rigidbody.AddForce(tweakables.m_vFastballForce, ForceMode.VelocityChange);
		}
	}

	/// <summary>
	/// A distance outside the window marks a miss but still sets swinging, so no more swings or
	/// hits happen this pitch; with a window of 6 to 18, a distance of 20 is a miss.
	/// </summary>
	private void Swing(float hitPoint, float distance){
		if(distance > tweakables.m_hitZoneMaxDistance || distance < tweakables.m_hitZoneMinDistance)
		{
			m_missSwinging = true;
		}
			m_bIsSwinging = true;
			m_hitPoint = hitPoint;
			m_hitDistance = distance;
	}
	

	/// <summary>
	/// Yaw comes from where the swing fell in the window: the min distance pairs with +m_maxHitYaw
	/// and the max distance with -m_maxHitYaw.
	/// </summary>
	private void HitBall(float hitPoint, float distance){
		m_bIsHit = true;
		float yaw = Utilities.Remap(distance, tweakables.m_hitZoneMinDistance, tweakables.m_hitZoneMaxDistance, tweakables.m_maxHitYaw, -tweakables.m_maxHitYaw);
		float pitch = 0f;
		// If no band matches the hit point, these defaults give a flat, straight hit of speed 100.
		float magnitude = 100f;

		TimingFeedback(yaw);

		Vector3 dir = Vector3.forward;
		// Bands are half-open and checked in order, so the first matching band wins when they
		// overlap.
		if(hitPoint >= tweakables.m_grounderMinThreshold && hitPoint < tweakables.m_grounderMaxThreshold){
			pitch = tweakables.m_grounderPitch;
			magnitude = tweakables.m_grounderMagnitude;
		}
		else if(hitPoint >= tweakables.m_straightDriveMinThreshold && hitPoint < tweakables.m_straightDriveMaxThreshold){
			pitch = tweakables.m_straighDrivePitch;
			magnitude = tweakables.m_straighDriveMagnitude;
		}
		else if(hitPoint >= tweakables.m_sweetSpotMinThreshold && hitPoint < tweakables.m_sweetSpotMaxThreshold){
			pitch = tweakables.m_sweetSpotPitch;
			magnitude = tweakables.m_sweetSpotMagnitude;
			// Only a sweet-spot hit turns on the smoke; Reset turns it off.
			tweakables.m_smokeParticle.particleEmitter.enabled = true;
		}
		else if(hitPoint >= tweakables.m_popFlyMinThreshold && hitPoint < tweakables.m_popFlyMaxThreshold){
			pitch = tweakables.m_popFlyPitch;
			magnitude = tweakables.m_popFlyMagnitude;
		}
		// Pitch turns forward about x and yaw about y, and the result is scaled to the band's
		// speed; a distance at or past the max leaves the velocity unchanged.
		if(distance < tweakables.m_hitZoneMaxDistance)
		{
			dir = magnitude * (Quaternion.Euler(pitch, yaw, 0) * dir);
			rigidbody.velocity = dir;
		}
	}

	//COLISIONES
	void OnTriggerEnter(Collider collider){
		// Matching is by object name, so the trigger object must keep exactly this name.
		if(collider.gameObject.name == "ReticuleInvisible")
		{
			tweakables.m_ballHit = true;
		}
	}

	/// <summary>
	/// Each target hit adds 1000 times the streak: the first gives +1000 and shows x 1, and the
	/// next gives +2000 and shows x 2.
	/// </summary>
	void OnCollisionEnter(Collision collision){

		if (collision.gameObject.name == "HitTarget")
		{
			m_targetHit = true;
			NGUITools.SetActive(tweakables.m_hitTarget,false);
			m_points += 1000 * m_consecutiveHit;
			tweakables.m_pointsFeedback.text = m_points.ToString();
			m_consecutiveHit += 1;
			tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit -1).ToString();
		}

		// Only the first collision starts the timer, so bounces do not push the reset back.
		if(!m_bReset)
		{
			m_bReset = true;
			m_bElapsedResetTime = 0f;
		}
	}

	/// <summary>
	/// An absolute yaw up to 25 counts as perfect, between 25 and 45 as good, and 45 or more
	/// (exactly 45 included) as bad.
	/// </summary>
	void TimingFeedback(float yaw){
	    tweakables.m_timingFeedback.enabled = true;
		if(yaw >= -25f && yaw <= 25f)
		{
			tweakables.m_timingFeedback.color = Color.green;
			tweakables.m_timingFeedback.text = "Perfect Timing";
		}
		else if((yaw > -45 && yaw < -25) || (yaw < 45 && yaw > 25))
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
	/// Runs every frame, but changes the label only after a swing.
	/// </summary>
	void SwingFeedback(float yaw){
		if(tweakables.m_swinged == true)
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
			else if(tweakables.m_ballHit == false)
			{
				tweakables.m_hitFeedback.text = "Aim For The Ball";
			}
			else{
				tweakables.m_hitFeedback.text = string.Empty;
			}
		}
	}
	//RESET
	public void Reset(){

        // Called from Start and when the collision timer runs out; it restores every per-pitch
        // flag, so any new per-pitch state must be cleared here too.
        playerAnim.Reset();
         
		m_bIsHit = false;
		m_bReset = false;
		m_bIsThrown = false;
		m_bIsSwinging = false;
		m_missSwinging = false;

		m_hitPoint = 0f;
		m_hitDistance = 0f;

        NGUITools.SetActive(tweakables.m_hitTarget, true);

		m_hitTargetVect.x = UnityEngine.Random.Range(-50,50);
		m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
		m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
		tweakables.m_hitTarget.transform.position = m_hitTargetVect;
		tweakables.m_reticule.transform.localPosition = m_reticuleOriginalLocalVector;
		m_maxDistance = 0;
		// The streak survives only if the target was hit this pitch, which is why m_targetHit is
		// cleared further down, after this check.
		if(m_targetHit == false)
		{
			m_consecutiveHit = 1;
		}
		tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit -1).ToString();

		// Carries a still-held touch into the next pitch.
		if(m_touching == true)
		{
			tweakables.m_touchingWhileReset = true;
		}
		else{
			tweakables.m_touchingWhileReset = false;
		}

		m_bElapsedResetTime = 0f;
		m_reticuleVector.Set (0f, 0f, 0f);
		m_oldPos.y = 0;
		tweakables.m_swinged = false;
		tweakables.m_swingIsHit = false;
		tweakables.m_forceAppliedToBall = false;
		tweakables.m_timingFeedback.enabled = false;
		tweakables.m_hitFeedback.enabled = false;
		m_firstUserInput = true;
		m_targetHit = false;

		m_firstTouch = true;
		tweakables.m_ballHit = false;
		NGUITools.SetActive(tweakables.m_reticule,true);
		m_timeSet = false;
		NGUITools.SetActive(tweakables.m_strikeZone,true);
		// Sleep stops the body at the start position until AddForce in ThrowBall wakes it.
		transform.position = m_vStartPos;
		transform.rotation = Quaternion.identity;
		tweakables.m_smokeParticle.particleEmitter.enabled = false;
		rigidbody.Sleep();


	}
}

}
