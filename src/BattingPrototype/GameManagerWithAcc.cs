/*
 * Throws the ball each time the delay elapses while a throw is allowed, with no touch needed. Just
 * before each throw the batter starts the load animation, found on a child of the batter object.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithAcc : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		private PlayerAnimation playerAnimation;
		private BallWithAcc bwa;
		
		public GameObject m_ball;
		public GameObject m_batter;
		
		// Use this for initialization
		void Start ()
		{	
			
			bwa = m_ball.GetComponent<BallWithAcc>();
			
			m_elapsedDelayTime = 0.0f;
			
			playerAnimation = 
				m_batter.GetComponentInChildren<PlayerAnimation>();
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall()) {
				m_elapsedDelayTime += Time.deltaTime;
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					// The batter loads only when the ball's tweakables say no swing has been
					// taken.
					if (!bwa.tweakables.m_swinged)
						playerAnimation.LoadForSwing ();
					GameEventManager.TriggerThrowBall ();
				}
			}
		}
		
	}
}
