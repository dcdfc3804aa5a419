/*
 * Swipe variant for BallWithReticuleAndSwipe. The swing starts when the ball reports that the
 * swipe left the hit area, not on a mouse release. At that moment it stores the ball's z as yaw.
 * It marks a hit if z is inside the hit zone and a hit coordinate was sent. Near the batter plane,
 * between z 0 and 0.5, it fires the swing event once with that coordinate, but only if m_ballHit
 * is set by then.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallTapManagerWithReticuleAndSwipe : MonoBehaviour {
	
	public GameObject ball;

	public ParticleEmitter m_tapParticle;
	
	private Vector3 m_vLocalHitPos;
	private float m_distance;
	private Vector3 m_userVect;
	private Ray ray;
	
	private BallWithReticuleAndSwipe bwras;
	// Use this for initialization
	void Start () {
		bwras = ball.GetComponent<BallWithReticuleAndSwipe>();
		m_vLocalHitPos = new Vector3(0,0,0);
		m_userVect.z = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
		// The trigger is the ball's swipe-exit flag, so swing timing is the moment the swipe
		// leaves the area.
		if (bwras.tweakables.m_gotSwipeExitAreaBool && (GameEventManager.TriggerCanSwing()) && !bwras.tweakables.m_swinged)
		{
			bwras.tweakables.m_swinged = true;
			// m_userVect.z is 0, so yaw is the ball's z at the swipe exit.
			bwras.tweakables.m_yaw = (ball.transform.position.z - m_userVect.z);

			if (ball.transform.position.z - m_userVect.z <= bwras.tweakables.m_hitZoneMaxDistance)
			{
				if ((ball.transform.position.z - m_userVect.z >= bwras.tweakables.m_hitZoneMinDistance) && bwras.tweakables.m_hitCoorSend)
				{
					bwras.tweakables.m_swingIsHit = true;
				}
			}
		}
		if (bwras.tweakables.m_swinged && bwras.tweakables.m_swingIsHit && !bwras.tweakables.m_forceAppliedToBall)
		{
			
			if (ball.transform.position.z - m_userVect.z >= 0)
			{
				// m_ballHit is checked at contact time rather than at swing time. If it is false
				// while the ball passes 0 to 0.5, the event never fires this pitch.
				if ((ball.transform.position.z - m_userVect.z <= 0.5f) && bwras.tweakables.m_ballHit)
				{
					m_tapParticle.transform.localPosition = m_vLocalHitPos;
					// The swipe-derived hit coordinate from the tweakables is sent along with the
					// yaw.
					GameEventManager.TriggerSwing(bwras.tweakables.m_hitCoor, bwras.tweakables.m_yaw);
					m_tapParticle.particleEmitter.Emit();
					bwras.tweakables.m_forceAppliedToBall = true;
				}
			}
		}
	}
}

}
