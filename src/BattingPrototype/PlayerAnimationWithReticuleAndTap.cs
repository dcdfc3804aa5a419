using UnityEngine;

namespace BattingPrototype {
	/// <summary>
	/// The swing is driven by the ball's swipe-enter flag.
	/// </summary>
	public class PlayerAnimationWithReticuleAndTap : MonoBehaviour {
		
		public GameObject m_playerSkeleton;
		public GameObject ball;
		private bool m_swinged;
		private BallWithReticuleAndTap bwrat;
		
		// Use this for initialization
		void Start ()
		{
			bwrat = ball.GetComponent<BallWithReticuleAndTap>();
			
			m_playerSkeleton.animation.Play("player_idle");
			
			m_playerSkeleton.animation["player_swing"].speed = 2.0f;
			
		}
		
		
		// Update is called once per frame
		void Update ()
		{
			// Timing based swing - only works with BallWithReticule and Tap
			if (bwrat.tweakables.m_gotSwipeEnterAreaBool && !m_swinged) {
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
