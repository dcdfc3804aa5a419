/*
 * Pitches automatically on a delay for the accelerometer-with-tap ball. It loads the batter before
 * the throw unless the ball says a swing has already happened.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithAccWithTap : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		private PlayerAnimation playerAnimation;
		private BallWithAccWithTap bwawt;
		
		public GameObject m_ball;
		public GameObject m_batter;
		// Use this for initialization
		void Start ()
		{	
			
			bwawt = m_ball.GetComponent<BallWithAccWithTap>();
			
			m_elapsedDelayTime = 0.0f;
			
			// This animation must sit directly on the batter object, not on a child.
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimation>();
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall()) {
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					if (!bwawt.tweakables.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall ();
				}
			}
		}
		
	}
}
