/*
 * Throws the ball after a delay, but only once the screen has been touched and the throw is
 * allowed. The touch is latched, so the delay keeps running after the finger lifts.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManager : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		private bool m_userTouchedScreen;
		
		public GameObject ball;
		private BallWithReticule bwr;
		
		
		// Use this for initialization
		void Start ()
		{
			
			m_elapsedDelayTime = 0.0f;
			
			bwr = ball.GetComponent<BallWithReticule>();
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
		
			// A touch held through the ball's reset counts as a fresh touch.
			if (Input.GetMouseButtonDown(0) || bwr.tweakables.m_touchingWhileReset) {
				m_userTouchedScreen = true;
			}
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall() && m_userTouchedScreen) {
				m_elapsedDelayTime += Time.deltaTime;
				// Example: with a delay of 1.5 and 0.02 s frames, the throw fires on the 75th
				// allowed frame.
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					m_userTouchedScreen = false;
					GameEventManager.TriggerThrowBall();
				}
			}
			
			
		}
		
		
	}
	
}
