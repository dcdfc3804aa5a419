/*
 * Lets the player load the bat by dragging down and swing by releasing. The load clip is frozen at
 * speed 0 and scrubbed by hand, its position set from how far the pointer has moved below where
 * the touch began. Once it passes 0.8 the batter counts as loaded, which
 * GameManagerWithSwipeWithDrag waits on before pitching. Reset clears the swing and touch state
 * and restarts the timer that manager uses for its three-second fallback.
 */
using UnityEngine;

namespace BattingPrototype {
	public class PlayerAnimationWithDrag : MonoBehaviour {
		
		public GameObject m_playerSkeleton;
		private bool m_swinged;
		private bool m_touched;
		private bool m_touchingWhileReset;
		private bool m_firstTouch = true;
		public bool m_batterLoaded;
		public float m_time;
		public float m_playerNotReadyPosition;
		
		private Vector3 m_mousePos, m_mouseWorldPos;
		private Vector3 m_firstTouchCoor;
	
		
		// Use this for initialization
		void Start ()
		{
			
			m_playerSkeleton.animation.Play("player_idle");
			
			m_playerSkeleton.animation["player_swing"].speed = 2.0f;
			// Speed 0 keeps the clip from advancing by itself, so normalizedTime alone sets the
			// pose.
			m_playerSkeleton.animation["player_load"].speed = 0.0f;
			
			// This is the depth used when converting the pointer to world space; only y is copied
			// from the mouse, so x stays 0.
			m_mousePos.z = 5.0f;
			
			m_time = Time.time;
			
		}
		
		
		// Update is called once per frame
		void Update ()
		{
			// Map mouse position to world coordinates
			m_mousePos.y = Input.mousePosition.y;		
			m_mouseWorldPos = Camera.mainCamera.ScreenToWorldPoint (m_mousePos);
			
			// Start Loading Swing System
		
			if (Input.GetMouseButtonDown (0) || m_touchingWhileReset) {
				if (!m_touched) {
					m_touched = true;
					
					if (m_firstTouch) {
						m_playerSkeleton.animation["player_load"].normalizedTime = 0.0f;
						m_firstTouchCoor = Camera.mainCamera.ScreenToWorldPoint (m_mousePos);
						m_firstTouch = false;
					}	
					
				}
			}
			
			if (m_touched && !m_swinged) {
				// Downward drag d is the start y minus the current y. For example, a start at 2.0
				// and a current 1.6 give d 0.4 and normalizedTime 0.4; d of 1 or more clamps to 1,
				// and an upward drag gives 0.
				if (((-1.0f) * (m_mouseWorldPos.y - m_firstTouchCoor.y)) < 1.0f && ((-1.0f) * (m_mouseWorldPos.y - m_firstTouchCoor.y)) > 0.0f) {
					m_playerSkeleton.animation["player_load"].normalizedTime = 
											((-1.0f) * (m_mouseWorldPos.y - m_firstTouchCoor.y));
				
				
				} else if (((-1.0f) * (m_mouseWorldPos.y - m_firstTouchCoor.y)) >= 1.0f) {
					m_playerSkeleton.animation["player_load"].normalizedTime = 1.0f;
				} else {
					// Important that by default, is it 0.
					m_playerSkeleton.animation["player_load"].normalizedTime = 0.0f;
				}
				
				m_playerSkeleton.animation.Play("player_load");
				
				// The loaded flag is never cleared here, so it stays set even if the drag moves
				// back up.
				if ( m_playerSkeleton.animation["player_load"].normalizedTime > 0.8f) {
					m_batterLoaded = true;
				}
				
			}
			
			if (Input.GetMouseButtonUp (0) && !m_swinged) {
				m_playerSkeleton.animation.Play("player_swing");
				m_swinged = true;
				m_touched = false;
			
			}
			
			// Mirrors m_touched for the next frame. If the finger is still down when Reset clears
			// m_touched, the next frame treats it as a new first touch and records a fresh start
			// point.
			if (m_touched) {
				m_touchingWhileReset = true;
			} else {
				m_touchingWhileReset = false;
			}
			
		}
		
		public void Reset() {
			m_swinged = false;
			m_touched = false;
			m_batterLoaded = false;
			m_firstTouch = true;
			
			m_playerNotReadyPosition = 1.0f;
			m_time = Time.time;
			
			m_playerSkeleton.animation.Play("player_idle");
		}
		
	}
}
