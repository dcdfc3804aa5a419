/*
 * Same swing flow as the accelerometer tap manager, but for BallWithAccWithTap. A mouse release
 * that is allowed and is the first of the pitch stores the ball's z as yaw. It marks a hit when z
 * lies in the tweakables' hit zone and the ball flags agree. Later the swing event is raised once
 * with a fixed hit coordinate of 0, when the ball is within 0.5 of the batter plane.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallTapManagerWithAccWithTap : MonoBehaviour {
	
	public GameObject ball;
	public ParticleEmitter m_tapParticle;
	
	private Vector3 m_vLocalHitPos;
	private float m_distance;
	private Vector3 m_userVect;
	private Ray ray;
	
	private BallWithAccWithTap bwawt;
	// Use this for initialization
	void Start () {
		bwawt = ball.GetComponent<BallWithAccWithTap>();
		m_vLocalHitPos = new Vector3(0,0,0);
		m_userVect.z = 0.0f;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Rotation is forced every frame so outside changes to this object's orientation never
		// persist.
		transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
		if (Input.GetMouseButtonUp(0) && (GameEventManager.TriggerCanSwing()) && !bwawt.tweakables.m_swinged)
		{
				bwawt.tweakables.m_swinged = true;
				// m_userVect.z is 0, so every distance here equals the ball's own z.
				bwawt.tweakables.m_yaw = (ball.transform.position.z - m_userVect.z);

				if (ball.transform.position.z - m_userVect.z <= bwawt.tweakables.m_hitZoneMaxDistance)
				{
					// A hit needs the z inside [min, max] plus both ball-side flags, m_ballHit and
					// m_hitCoorSend, already set at release time.
					if ((ball.transform.position.z - m_userVect.z >= bwawt.tweakables.m_hitZoneMinDistance) && bwawt.tweakables.m_ballHit && bwawt.tweakables.m_hitCoorSend)
					{
						bwawt.tweakables.m_swingIsHit = true;
					}
				}
		}
		if (bwawt.tweakables.m_swinged && bwawt.tweakables.m_swingIsHit && !bwawt.tweakables.m_forceAppliedToBall)
		{
			if (ball.transform.position.z - m_userVect.z >= 0)
			{
				if (ball.transform.position.z - m_userVect.z <= 0.5f)
				{
					m_tapParticle.transform.localPosition = m_vLocalHitPos;
					// The hit coordinate is passed as 0 in this mode; only the recorded yaw
					// varies.
					GameEventManager.TriggerSwing(0.0f, bwawt.tweakables.m_yaw);
					m_tapParticle.particleEmitter.Emit();
					bwawt.tweakables.m_forceAppliedToBall = true;
				}
			}
		}
	}
}

}
