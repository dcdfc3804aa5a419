/*
 * Decides each frame whether the swing meets the ball and fires the swing event at most once per
 * pitch. The first check runs only once while m_swinged is false: it stores the ball's z as the
 * yaw and marks a hit when z is between 0 and 5.7 and the ball has sent its hit coordinate. The
 * second check waits until z is 0.5 or less, then moves and emits the tap particle and calls
 * TriggerSwing.
 */
using UnityEngine;

namespace BattingPrototype {
	public class BallTapManagerWithSwipe : MonoBehaviour {
		
		public ParticleEmitter m_tapParticle;
		public GameObject ball;
		private Vector3 m_vLocalHitPos;
		private float m_distance;
		
		private Vector3 m_userVect;
		private Ray ray;
		
		private BallWithSwipe bws;
		
		// Use this for initialization
		void Start ()
		{
			bws = ball.GetComponent<BallWithSwipe>();
			
			m_vLocalHitPos = Vector3.zero;
			
			// Stays zero, so every distance below is just the ball's world z.
			m_userVect.z = 0.0f;
				
		}
		
		// Update is called once per frame
		void Update ()
		{
			transform.rotation = Quaternion.AngleAxis (-90, Vector3.right);
		

			if (bws.m_gotEnterHitAreaBool && bws.m_gotExitHitAreaBool && GameEventManager.TriggerCanSwing() && !bws.m_swinged) 
			{
				bws.m_swinged = true;
				
				bws.m_yaw = ball.transform.position.z - m_userVect.z;
							
				if (ball.transform.position.z - m_userVect.z <= 5.7) {
					if(ball.transform.position.z - m_userVect.z >= 0.0f && bws.m_hitCoorSend) {
						bws.m_swingIsHit = true;
					}
				}
				
				
				
			}
			
		
			
			if(bws.m_swinged && bws.m_swingIsHit && !bws.m_forceAppliedToBall) {
				
				if (ball.transform.position.z - m_userVect.z >= 0.0f) {
					if (ball.transform.position.z - m_userVect.z <= 0.5) {
						m_tapParticle.transform.localPosition = m_vLocalHitPos;
						GameEventManager.TriggerSwing(bws.m_hitCoor, bws.m_yaw);
						m_tapParticle.particleEmitter.Emit ();
						bws.m_forceAppliedToBall = true;
					}
				}
		
			}
			
			
			
			
			
		}
	}
	
}
