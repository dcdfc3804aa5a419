using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithSwipeWithDirection : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		public GameObject m_ball;
		public GameObject m_batter;
		private PlayerAnimation playerAnimation;
		private BallWithSwipeWithDirection bwswd;
		
		
		// Use this for initialization
		void Start ()
		{	
		
			
			bwswd = m_ball.GetComponent<BallWithSwipeWithDirection>();
			
			m_elapsedDelayTime = 0.0f;
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimation>();
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall()) {
				// Example: with m_throwDelaytime 1.5 the pitch fires on the first allowed frame
				// where the total reaches 1.5 s.
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					
					// Player loads only if he hasn't swing
					if (!bwswd.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall ();
				}
			}
		}
		
	}
}
