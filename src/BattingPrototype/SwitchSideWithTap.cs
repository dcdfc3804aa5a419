/*
 * Same side toggle for the reticule-and-tap ball; every OnClick call inverts m_rightSideReticule.
 */
using UnityEngine;

namespace BattingPrototype {
	public class SwitchSideWithTap : MonoBehaviour {
		
		public GameObject m_ball;
		private BallWithReticuleAndTap bwrat;
		
		// Use this for initialization
		void Start ()
		{
			bwrat = m_ball.GetComponent<BallWithReticuleAndTap>();
		}
		
		void OnClick ()
		{
			if(bwrat.tweakables.m_rightSideReticule) {
				bwrat.tweakables.m_rightSideReticule = false;
			} else {
				bwrat.tweakables.m_rightSideReticule = true;
			}
		}
		
	}
}
