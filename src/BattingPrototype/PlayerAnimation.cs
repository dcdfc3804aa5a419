/*
 * Plays the batter's idle, load and swing clips. A mouse release triggers one swing, and further
 * releases are ignored until Reset clears the flag and returns to idle.
 */
using UnityEngine;

namespace BattingPrototype {
	public class PlayerAnimation : MonoBehaviour {
		
		public GameObject m_playerSkeleton;
		private bool m_swinged;
		
		
		// Use this for initialization
		void Start ()
		{
			
			m_playerSkeleton.animation.Play("player_idle");
			
			// The swing clip runs at double speed.
			m_playerSkeleton.animation["player_swing"].speed = 2.0f;
			
			
		}
		
		
		// Update is called once per frame
		void Update ()
		{
			// Tied to the release, not the press, so a press and hold does not swing.
			if (Input.GetMouseButtonUp (0) && !m_swinged) {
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
