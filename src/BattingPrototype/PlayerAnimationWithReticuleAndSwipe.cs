/*
 * Plays a swing for the reticule-and-swipe mode based on the ball's swipe-exit flag rather than
 * direct input. It swings once per pitch until Reset.
 */
using UnityEngine;

namespace BattingPrototype {
	public class PlayerAnimationWithReticuleAndSwipe : MonoBehaviour {
		
		public GameObject m_playerSkeleton;
		public GameObject ball;
		private bool m_swinged;
		private BallWithReticuleAndSwipe bwras;
		
		// Use this for initialization
		void Start ()
		{
			bwras = ball.GetComponent<BallWithReticuleAndSwipe>();
			
			m_playerSkeleton.animation.Play("player_idle");
			
			m_playerSkeleton.animation["player_swing"].speed = 2.0f;
			
		}
		
		
		// Update is called once per frame
		void Update ()
		{
			// Timing based swing - only works with BallWithReticuleAndSwipe
			if (bwras.tweakables.m_gotSwipeExitAreaBool && !m_swinged) {
				// The swing plays on the first frame the flag is seen, and m_swinged blocks
				// repeats while the flag stays true.
				m_playerSkeleton.animation.Play("player_swing");
				m_swinged = true;
			}
		}
		
		public void LoadForSwing() {
			m_playerSkeleton.animation.Play("player_load");
		}
		
		public void Reset() {
			m_swinged = false;
			m_playerSkeleton.animation.Play("player_idle");
		}
		
	}
}
