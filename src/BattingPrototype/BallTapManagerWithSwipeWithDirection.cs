/*
 * Drives the hit test for BallWithSwipeWithDirection the same way as the plain swipe manager. The
 * swing is locked in on the first frame that has both hit-area flags and a CanSwing answer of
 * true. It counts as a hit only for z in the range 0 to 5.7 with a hit coordinate sent. The swing
 * event and particle burst follow once z reaches 0.5 or below.
 */
using UnityEngine;

namespace BattingPrototype {
	public class BallTapManagerWithSwipeWithDirection : MonoBehaviour {
		
		public ParticleEmitter m_tapParticle;
		public GameObject ball;
		private Vector3 m_vLocalHitPos;
		private float m_distance;
		
		private Vector3 m_userVect;
		private Ray ray;
		
		private BallWithSwipeWithDirection bwswd;
		
		// Use this for initialization
		void Start ()
		{
			bwswd = ball.GetComponent<BallWithSwipeWithDirection>();
			
			m_vLocalHitPos = Vector3.zero;
			
			m_userVect.z = 0.0f;
				
		}
		
		// Update is called once per frame
		void Update ()
		{
			transform.rotation = Quaternion.AngleAxis (-90, Vector3.right);
		

			if (bwswd.m_gotEnterHitAreaBool && bwswd.m_gotExitHitAreaBool && GameEventManager.TriggerCanSwing() && !bwswd.m_swinged) 
			{
				bwswd.m_swinged = true;
				
				// The yaw is the raw z at swing time, so a swing taken with the ball at z 3.2
				// sends 3.2 as the distance argument.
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
						GameEventManager.TriggerSwing(bwswd.m_hitCoor, bwswd.m_yaw);
						m_tapParticle.particleEmitter.Emit ();
						bwswd.m_forceAppliedToBall = true;
					}
				}
		
			}
			
			
			
			
			
		}
	}
	
}
