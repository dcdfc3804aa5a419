/*
 * Pitches only after the drag-loaded batter is ready. If three seconds pass after the batter's
 * timestamp without a full load, it records how far the load animation got and marks the batter
 * loaded anyway. The throw delay then runs as usual.
 */
using UnityEngine;

namespace BattingPrototype {
	public class GameManagerWithSwipeWithDrag : MonoBehaviour {
		
		private float m_elapsedDelayTime;
		public float m_throwDelaytime;
		
		public GameObject m_batter;
		private PlayerAnimationWithDrag playerAnimation;
		
		
		// Use this for initialization
		void Start ()
		{	
			m_elapsedDelayTime = 0.0f;
			
			playerAnimation = 
				m_batter.GetComponent<PlayerAnimationWithDrag>();
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			// Example: with m_time at 10, the fallback fires on the first frame after 13 s if the
			// drag never passed 0.8.
			if (Time.time - playerAnimation.m_time > 3.0f && !playerAnimation.m_batterLoaded) {
				playerAnimation.m_playerNotReadyPosition = playerAnimation.m_playerSkeleton.animation["player_load"].normalizedTime;
				playerAnimation.m_batterLoaded = true;
			}
			 
			// Throw the ball by firing the event
			if (GameEventManager.TriggerCanThrowBall() && playerAnimation.m_batterLoaded) {
				
				// The delay starts counting only after the batter is loaded.
				m_elapsedDelayTime += Time.deltaTime;
				
				if (m_elapsedDelayTime >= m_throwDelaytime) {
					m_elapsedDelayTime = 0.0f;
					GameEventManager.TriggerThrowBall ();
				}
			}
		}
		
	}
}
