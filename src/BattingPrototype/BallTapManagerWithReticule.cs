/*
 * Reticule variant for BallWithReticule. A first allowed mouse release per pitch records the
 * ball's z as yaw. It flags a hit when z falls within the tweakables' hit zone and the ball
 * already has m_ballHit set. When the ball then comes within 0.5 of the batter plane, it emits the
 * tap particle and raises the swing event once with a hit coordinate of 0.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallTapManagerWithReticule : MonoBehaviour {
	
	public GameObject ball;

	public ParticleEmitter m_tapParticle;
	
	private Vector3 m_vLocalHitPos;
	private float m_distance;
	private Vector3 m_userVect;
	private Ray ray;
	
	private BallWithReticule bwr;
	// Use this for initialization
	void Start () {
		bwr = ball.GetComponent<BallWithReticule>();
		m_vLocalHitPos = new Vector3(0,0,0);
		m_userVect.z = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Rotation is reset every frame to face down the y axis.
		transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
		if (Input.GetMouseButtonUp(0) && (GameEventManager.TriggerCanSwing()) && !bwr.tweakables.m_swinged)
		{
			bwr.tweakables.m_swinged = true;
			// m_userVect.z is 0, so yaw and all distances below equal the ball's z.
			bwr.tweakables.m_yaw = (ball.transform.position.z - m_userVect.z);

			if (ball.transform.position.z - m_userVect.z <= bwr.tweakables.m_hitZoneMaxDistance)
			{
				// Unlike the accelerometer variants, only m_ballHit is required here, not
				// m_hitCoorSend.
				if ((ball.transform.position.z - m_userVect.z >= bwr.tweakables.m_hitZoneMinDistance) && bwr.tweakables.m_ballHit)
				{
					bwr.tweakables.m_swingIsHit = true;
				}
			}
		}
		// m_forceAppliedToBall guards the block so the swing event and particle fire at most once
		// per pitch.
		if (bwr.tweakables.m_swinged && bwr.tweakables.m_swingIsHit && !bwr.tweakables.m_forceAppliedToBall)
		{
			if (ball.transform.position.z - m_userVect.z >= 0)
			{
				if (ball.transform.position.z - m_userVect.z <= 0.5f)
				{
					m_tapParticle.transform.localPosition = m_vLocalHitPos;
					GameEventManager.TriggerSwing(0.0f, bwr.tweakables.m_yaw);
					m_tapParticle.particleEmitter.Emit();
					bwr.tweakables.m_forceAppliedToBall = true;
				}
			}
		}
	}
}

}
