/*
 * Pitches on a timer for the reticule-and-tap mode. It waits until the global throw check and the
 * ball's m_canPitchTheBall flag are both true, then loads the batter if needed and throws.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithReticuleAndTap : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		public GameObject m_ball;
		public GameObject m_batter;
		private BallWithReticuleAndTap bwrat;
		private PlayerAnimationWithReticuleAndTap playerAnimation;
		
		
		// Use this for initialization
		void Start ()
		{
			
			m_elapsedDelayTime = 0.0f;
			
			bwrat = m_ball.GetComponent<BallWithReticuleAndTap>();
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimationWithReticuleAndTap>() 
					as PlayerAnimationWithReticuleAndTap;
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall() && bwrat.tweakables.m_canPitchTheBall) {
				// Time only builds up on frames where both gates pass.
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					if (!bwrat.tweakables.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall();
				}
			}
		}
		
		
	}
}
