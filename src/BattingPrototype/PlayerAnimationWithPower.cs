using UnityEngine;

namespace BattingPrototype {
	/// <summary>
	/// Swings on release or when m_powerBarFull is set by other code, whichever comes first.
	/// </summary>
	public class PlayerAnimationWithPower : MonoBehaviour {
		
		public GameObject m_playerSkeleton;
		public bool m_powerBarFull;
		private bool m_swinged;
		
		
		// Use this for initialization
		void Start ()
		{
			m_playerSkeleton.animation.Play("player_idle");
			
			m_playerSkeleton.animation["player_swing"].speed = 2.0f;
			
		}
		
		
		
		// Update is called once per frame
		void Update ()
		{
			
			// A powerbarfull event will cause the swing animation to be played
			if (Input.GetMouseButtonUp (0) || m_powerBarFull) {
				
				// Only one swing per pitch; both triggers are ignored after it.
				if (!m_swinged) {
					m_playerSkeleton.animation.Play("player_swing");
					m_swinged = true;
				}
				
				
			}
		}
		
		public void LoadForSwing() {
			m_playerSkeleton.animation.Play("player_load");
		}
		
		/// <summary>
		/// Clears m_powerBarFull too, otherwise the next pitch would swing immediately.
		/// </summary>
		public void Reset() {
			m_swinged = false;
			m_powerBarFull = false;
			
			m_playerSkeleton.animation.Play("player_idle");
		}
		
	}
}
