using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithSwipe : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		public GameObject m_ball;
		public GameObject m_batter;
		private PlayerAnimation playerAnimation;
		private BallWithSwipe bws;
		
		
		// Use this for initialization
		void Start ()
		{	
			
			bws = m_ball.GetComponent<BallWithSwipe>();
			
			m_elapsedDelayTime = 0.0f;
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimation>();
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall()) {
				// Each elapsed delay throws exactly one pitch and restarts the count from zero.
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					
					// Player loads only if he hasn't swing
					if (!bws.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall ();
				}
			}
		}
		
	}
}
