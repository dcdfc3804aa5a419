/*
 * Tap variant for BallWithReticuleAndTap. The swing starts when the ball reports that the swipe
 * entered its area. The ball's z at that moment is stored as yaw and marks a hit if it lies within
 * the tweakables' hit zone. The swing event then fires once with a hit coordinate of 0, when the
 * ball is between z 0 and 0.5 and m_ballHit is set.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallTapManagerWithReticuleAndTap : MonoBehaviour {
	
	public GameObject ball;

	public ParticleEmitter m_tapParticle;
	
	private Vector3 m_vLocalHitPos;
	private float m_distance;
	private Vector3 m_userVect;
	private Ray ray;
	
	private BallWithReticuleAndTap bwrat;
	// Use this for initialization
	void Start () {
		bwrat = ball.GetComponent<BallWithReticuleAndTap>();
		m_vLocalHitPos = new Vector3(0,0,0);
		m_userVect.z = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
		// Swing time is taken from the swipe-enter flag instead of a mouse release.
		if (bwrat.tweakables.m_gotSwipeEnterAreaBool && (GameEventManager.TriggerCanSwing()) && !bwrat.tweakables.m_swinged)
		{
			bwrat.tweakables.m_swinged = true;
			bwrat.tweakables.m_yaw = (ball.transform.position.z - m_userVect.z);
			if (ball.transform.position.z - m_userVect.z <= bwrat.tweakables.m_hitZoneMaxDistance)
			{
				// Only the distance window decides the hit here; no ball flag is checked at swing
				// time.
				if ((ball.transform.position.z - m_userVect.z >= bwrat.tweakables.m_hitZoneMinDistance))
				{
					bwrat.tweakables.m_swingIsHit = true;
				}
			}
		}
		if (bwrat.tweakables.m_swinged && bwrat.tweakables.m_swingIsHit && !bwrat.tweakables.m_forceAppliedToBall)
		{
			if (ball.transform.position.z - m_userVect.z >= 0)
			{
				// m_ballHit is required at contact. Without it, the particle and swing event are
				// skipped for the rest of the pitch.
				if ((ball.transform.position.z - m_userVect.z <= 0.5f) && bwrat.tweakables.m_ballHit)
				{
					m_tapParticle.transform.localPosition = m_vLocalHitPos;
					GameEventManager.TriggerSwing(0.0f, bwrat.tweakables.m_yaw);
					m_tapParticle.particleEmitter.Emit();
					bwrat.tweakables.m_forceAppliedToBall = true;
				}
			}
		}
	}
}

}
