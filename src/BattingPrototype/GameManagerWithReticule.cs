/*
 * Combines the touch-latched throw of GameManager with batter loading. A tap or a held touch arms
 * the next pitch, the delay runs while a throw is allowed, and the batter loads just before the
 * ball is thrown.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithReticule : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		private bool m_userTouchedScreen;
		
		public GameObject m_ball;
		public GameObject m_batter;
		private BallWithReticule bwr;
		private PlayerAnimation playerAnimation;
		
		
		// Use this for initialization
		void Start ()
		{
			
			m_elapsedDelayTime = 0.0f;
			
			bwr = m_ball.GetComponent<BallWithReticule>();
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimation>();
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
		
			// The latch stays set until the throw fires, even if the throw is not yet allowed.
			if (Input.GetMouseButtonDown(0) || bwr.tweakables.m_touchingWhileReset) {
				m_userTouchedScreen = true;
			}
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall() && m_userTouchedScreen) {
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					// Clearing the latch means each later pitch needs a new touch.
					m_userTouchedScreen = false;
					if (!bwr.tweakables.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall();
				}
			}
		}
		
		
	}
}
