/*
 * Pitches on a timer for the power-bar mode, loading the batter before each throw. The swing state
 * is read from a field on BallWithPower itself rather than from a tweakables object.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithPower : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		private PlayerAnimationWithPower playerAnimation;
		
		public GameObject m_ball;
		public GameObject m_batter;
		private BallWithPower bwp;
		
		
		// Use this for initialization
		void Start ()
		{			
			bwp = m_ball.GetComponent<BallWithPower>();
			
			m_elapsedDelayTime = 0.0f;
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimationWithPower>() 
					as PlayerAnimationWithPower;
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall()) {
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					// A batter who has already swung is left as is, so the load animation does not
					// replace the swing.
					if (!bwp.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall ();
				}
			}
		}
		
	}
}
