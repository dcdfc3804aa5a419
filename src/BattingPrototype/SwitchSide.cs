/*
 * Flips which side the reticule uses on the reticule-and-swipe ball; each OnClick call inverts the
 * flag.
 */
using UnityEngine;

namespace BattingPrototype {
	public class SwitchSide : MonoBehaviour {
		
		public GameObject m_ball;
		private BallWithReticuleAndSwipe bwras;
		
		// Use this for initialization
		void Start ()
		{
			bwras = m_ball.GetComponent<BallWithReticuleAndSwipe>();
			
		}
		
		
		void OnClick ()
		{
			if(bwras.tweakables.m_rightSideReticule) {
				bwras.tweakables.m_rightSideReticule = false;
			} else {
				bwras.tweakables.m_rightSideReticule = true;
			}
		}
		
	}
}
