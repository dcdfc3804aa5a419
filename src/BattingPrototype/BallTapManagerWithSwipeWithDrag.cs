/*
 * Runs the same two-stage swing test against BallWithSwipeWithDrag. The entry condition uses the
 * load-area flag in place of the enter-hit-area flag. The swing event is sent with 0 as the hit
 * point and the hit coordinate as the second argument, so the stored yaw is never passed on.
 */
using UnityEngine;

namespace BattingPrototype {
	public class BallTapManagerWithSwipeWithDrag : MonoBehaviour {
		
		public ParticleEmitter m_tapParticle;
		public GameObject ball;
		private Vector3 m_vLocalHitPos;
		private float m_distance;
		
		private Vector3 m_userVect;
		private Ray ray;
		
		private BallWithSwipeWithDrag bwswd;
		
		// Use this for initialization
		void Start ()
		{
			bwswd = ball.GetComponent<BallWithSwipeWithDrag>();
			
			m_vLocalHitPos = Vector3.zero;
			
			m_userVect.z = 0.0f;
				
		}
		
		// Update is called once per frame
		void Update ()
		{
			transform.rotation = Quaternion.AngleAxis (-90, Vector3.right);
		

			if (bwswd.m_gotLoadAreaBool && bwswd.m_gotExitHitAreaBool && GameEventManager.TriggerCanSwing() && !bwswd.m_swinged) 
			{
				bwswd.m_swinged = true;
				
				bwswd.m_yaw = ball.transform.position.z - m_userVect.z;
							
				if (ball.transform.position.z - m_userVect.z <= 5.7) {
					if(ball.transform.position.z - m_userVect.z >= 0.0f && bwswd.m_hitCoorSend) {
						bwswd.m_swingIsHit = true;
					}
				}
				
				
				
			}
			
		
			
			if(bwswd.m_swinged && bwswd.m_swingIsHit && !bwswd.m_forceAppliedToBall) {
				
				if (ball.transform.position.z - m_userVect.z >= 0.0f) {
					if (ball.transform.position.z - m_userVect.z <= 0.5) {
						m_tapParticle.transform.localPosition = m_vLocalHitPos;
						// Example: with m_hitCoor at 1.4, subscribers receive hitPoint 0 and
						// distance 1.4.
						GameEventManager.TriggerSwing(0.0f, bwswd.m_hitCoor);
						m_tapParticle.particleEmitter.Emit ();
						bwswd.m_forceAppliedToBall = true;
					}
				}
		
			}
			
			
			
			
			
		}
	}
	
}
