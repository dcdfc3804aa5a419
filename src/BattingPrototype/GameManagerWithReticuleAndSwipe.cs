/*
 * Pitches on a timer for the reticule-and-swipe mode. The delay only counts while both the event
 * check and the ball's own m_canPitchTheBall flag allow it, and the batter loads before each throw
 * unless a swing was taken.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithReticuleAndSwipe : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		public GameObject m_ball;
		public GameObject m_batter;
		
		private BallWithReticuleAndSwipe bwras;
		private PlayerAnimationWithReticuleAndSwipe playerAnimation;
		
		
		// Use this for initialization
		void Start ()
		{
			
			m_elapsedDelayTime = 0.0f;
			
			bwras = m_ball.GetComponent<BallWithReticuleAndSwipe>();
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimationWithReticuleAndSwipe>() 
					as PlayerAnimationWithReticuleAndSwipe;
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
	
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall() && bwras.tweakables.m_canPitchTheBall) {
				// While either condition is false the elapsed time is kept, not reset, so counting
				// resumes where it stopped.
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					if (!bwras.tweakables.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall();
				}
			}
		}
		
		
	}
}
