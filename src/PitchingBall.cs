/*
 * Ball that subscribes to GameEventManager at Start and flies along an iTween path when a pitch is
 * triggered. A good pitch adds a strike, while a bad pitch sets GameManager.done and is hit
 * automatically once it passes into the hit zone. Any collision starts a timer, and when it runs
 * out Reset returns the ball to its start and sends the SelectPitch event through the PlayMaker
 * FSM.
 */
using UnityEngine;

public class PitchingBall : MonoBehaviour {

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
	private bool m_bIsHit;
	private bool m_bIsThrown;
	private bool m_bReset;
	private bool m_bGoodPitch;

	private float m_bElapsedResetTime;
	
	private float m_hitZoneMinDistance;
	private float m_hitZoneMaxDistance;

	public Transform m_ballShadowTransform;

	public ParticleEmitter m_smokeParticle;

	private string m_throwType;

	private PlayMakerFSM m_ballFSM;

	// Use this for initialization
	private void Start () 
	{
		m_vStartPos = transform.position;
		// The zone is measured as a fraction of the start z, so a start z of 20 with thresholds
		// 0.4 and 0.6 gives 8 and 12.
		m_hitZoneMinDistance = m_hitZoneMinThreshold * m_vStartPos.z;
		m_hitZoneMaxDistance = m_hitZoneMaxThreshold * m_vStartPos.z;

		GameEventManager.SetThrowType += SetThrowType;
		GameEventManager.PitchBall += PitchBall;
		GameEventManager.CanThrowBall += CanThrowBall;

		m_ballFSM = this.gameObject.GetComponent<PlayMakerFSM>();	

		Reset();
	}

	/// <summary>
	/// Removes the handlers, because the static events would otherwise keep calling this destroyed
	/// component.
	/// </summary>
	private void OnDestroy()
	{
		GameEventManager.SetThrowType -= SetThrowType;
		GameEventManager.PitchBall -= PitchBall;
		GameEventManager.CanThrowBall -= CanThrowBall;
	}

	// Update is called once per frame
	private void Update () 
	{
		// Keeps the shadow flat on every frame, whatever way the ball spins.
		m_ballShadowTransform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);

		if (m_bReset)
		{
			m_bElapsedResetTime += Time.deltaTime;
			if (m_bElapsedResetTime >= m_resetOnCollideTime)
			{
				Reset();
			}
		}
		else if (m_bIsThrown && !m_bIsHit && !m_bGoodPitch)
		{
			// Runs only once per throw, because HitBall sets m_bIsHit. The sweet-spot minimum is
			// passed as the hit point, so the grounder or straight-drive range takes it instead if
			// either range includes that value.
			if(transform.position.z < m_hitZoneMinDistance)
			{
				// The distance passed is the zone midpoint, e.g. zone 8 to 12 gives 10.
				HitBall(m_sweetSpotMinThreshold, m_hitZoneMinDistance + (m_hitZoneMaxDistance - m_hitZoneMinDistance) * 0.5f);
			}
		}
	}

	private bool CanThrowBall()
	{
		return !m_bIsThrown;
	}

	private void SetThrowType(string throwType)
	{
		m_throwType = throwType;
	}

	private void PitchBall(bool bGoodPitch)
	{
		// A pitch is ignored while the ball is still thrown, and that lasts until Reset.
		if (!m_bIsThrown)
		{
			m_bGoodPitch = bGoodPitch;

			m_bIsThrown = true;
			if (this.gameObject != null) {
				transform.position = m_vStartPos;
			}

			// Any other throw type starts no movement, but the throw is still marked and still
			// counted.
			if (m_throwType == "FastBall")
			{
				iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath ("FastBall"),"time", .75, "easetype", iTween.EaseType.easeInOutQuart));
			}
			else if (m_throwType == "CurveBall")
			{
				iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath ("CurveBall"), "time", 1.0, "easetype", iTween.EaseType.easeInOutQuart));
			}

			if (m_bGoodPitch) {
				m_smokeParticle.particleEmitter.enabled = true;
				GameManager.strikeCount++;
			} else {
				GameManager.done = true;
			}
		}
	}

	private void HitBall(float hitPoint, float distance)
	{
		iTween.Stop();

		m_bIsHit = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		float hitYaw = Utilities.Remap(distance, m_hitZoneMinDistance, m_hitZoneMaxDistance, m_maxHitYaw, -m_maxHitYaw); 

		// These defaults apply when hitPoint falls in none of the ranges: no pitch angle and a
		// magnitude of 100.
		float hitPitch = 0.0f;
		float magnitude = 100.0f;

		Vector3 hitForce = Vector3.forward;

		// The ranges are half-open and checked in order, so the first one that matches wins.
		if (hitPoint >= m_grounderMinThreshold && hitPoint < m_grounderMaxThreshold)
		{
			hitPitch = m_grounderPitch;
			magnitude = m_grounderMagnitude;
		}
		else if (hitPoint >= m_straightDriveMinThreshold && hitPoint < m_straightDriveMaxThreshold)
		{
			hitPitch = m_straighDrivePitch;
			magnitude = m_straighDriveMagnitude;
		}
		else if (hitPoint >= m_sweetSpotMinThreshold && hitPoint < m_sweetSpotMaxThreshold)
		{
			hitPitch = m_sweetSpotPitch;
			magnitude = m_sweetSpotMagnitude;
			m_smokeParticle.particleEmitter.enabled = true;
		}
		else if (hitPoint >= m_popFlyMinThreshold && hitPoint < m_popFlyMaxThreshold)
		{
			hitPitch = m_popFlyPitch;
			magnitude = m_popFlyMagnitude;
		}


		// The forward vector is rotated by pitch and yaw and then scaled; VelocityChange ignores
		// mass, so a magnitude of 30 adds 30 units per second.
		hitForce = magnitude * (Quaternion.Euler(hitPitch, hitYaw, 0.0f) * hitForce);
		rigidbody.AddForce(hitForce, ForceMode.VelocityChange);
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Only the first collision starts the timer, so later bounces do not restart it.
		if (!m_bReset)
		{
			m_bReset = true;
			m_bElapsedResetTime = 0.0f;
		}
	}

	private void Reset()
	{
		m_bIsHit = false;
		m_bReset = false;

		m_bIsThrown = false;
		m_bGoodPitch = false;
		m_bElapsedResetTime = 0.0f;

		transform.position = m_vStartPos;
		transform.rotation = Quaternion.identity;

		m_smokeParticle.particleEmitter.enabled = false;
		m_smokeParticle.particleEmitter.ClearParticles();

		// Puts the rigidbody to sleep so the ball rests at its start position until the next
		// pitch.
		rigidbody.Sleep();

		m_ballFSM.Fsm.BroadcastEvent("SelectPitch", false);
	}
}
