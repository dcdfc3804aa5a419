/*
 * Turns a mouse release into a bat swing for the ball's BallWithAcc component. On release, if
 * swinging is allowed and no swing was made yet this pitch, it records the ball's z distance from
 * the batter as yaw. It judges the timing against the hit zone in the shared tweakables. On later
 * frames it raises the swing event once, as the ball reaches the batter plane. It sends the ball's
 * hit coordinate with the event.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallTapManagerWithAcc : MonoBehaviour {
	
	public GameObject ball;
	public ParticleEmitter m_tapParticle;
	
	private Vector3 m_vLocalHitPos;
	private float m_distance;
	private Vector3 m_userVect;
	private Ray ray;
	
	/// <summary>
	/// Shared per-pitch state lives in bwa.tweakables; this component only sets flags there and
	/// never clears them.
	/// </summary>
	private BallWithAcc bwa;
	// Use this for initialization
	void Start () {
		bwa = ball.GetComponent<BallWithAcc>();
		m_vLocalHitPos = new Vector3(0,0,0);
		m_userVect.z = 0.0f;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Pins this object's rotation every frame so it faces down the y axis no matter what else
		// rotated it.
		transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);


		// LateUpdate runs after every Update this frame, so the ball's flags read here already
		// hold this frame's values.
		if (Input.GetMouseButtonUp(0) && (GameEventManager.TriggerCanSwing()) && !bwa.tweakables.m_swinged)
		{ 
			bwa.tweakables.m_swinged = true;
			// m_userVect.z is 0, so yaw is simply the ball's z; the other checks below use the
			// same difference.
			bwa.tweakables.m_yaw = (ball.transform.position.z - m_userVect.z);

			// For example, with max 5 and min 1, a release at z 3 counts as a hit; a release at z
			// 6 is a swing but not a hit.
			if (ball.transform.position.z - m_userVect.z <= bwa.tweakables.m_hitZoneMaxDistance)
			{
				if ((ball.transform.position.z - m_userVect.z >= bwa.tweakables.m_hitZoneMinDistance) && bwa.tweakables.m_ballHit && bwa.tweakables.m_hitCoorSend)
				{
					bwa.tweakables.m_swingIsHit = true;
				}
			}
		}
		// Waits until the ball is within 0.5 of the batter plane (z 0 to 0.5).
		// m_forceAppliedToBall makes the event fire once per pitch.
		if (bwa.tweakables.m_swinged && bwa.tweakables.m_swingIsHit && !bwa.tweakables.m_forceAppliedToBall)
		{
			if (ball.transform.position.z - m_userVect.z >= 0)
			{
				if (ball.transform.position.z - m_userVect.z <= 0.5f)
				{
					m_tapParticle.transform.localPosition = m_vLocalHitPos;
					GameEventManager.TriggerSwing(bwa.tweakables.m_hitCoor, bwa.tweakables.m_yaw);
					m_tapParticle.particleEmitter.Emit();
					bwa.tweakables.m_forceAppliedToBall = true;
				}
			}
		}
	}
}

}
