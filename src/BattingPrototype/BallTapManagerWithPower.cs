/*
 * Power-bar variant of the swing trigger for BallWithPower, with its state stored directly on that
 * component. A swing starts on mouse release or as soon as the ball reports a full power bar. A
 * hit is any release with the ball's z between 0 and 5.7. The swing event fires once when the ball
 * is within 0.5 of the batter plane. It carries the hit-coordinate sprite's height.
 */
using UnityEngine;

namespace BattingPrototype {
public class BallTapManagerWithPower : MonoBehaviour {
	
	public GameObject ball;

	public ParticleEmitter m_tapParticle;
	public UIFilledSprite m_powerBar;
	public UISlicedSprite m_hitCoor;
	public UIPanel m_panel;
	
	private Vector3 m_vLocalHitPos;
	private float m_distance;
	private Vector3 m_userVect;
	private Ray ray;
	
	private BallWithPower bwp;
	// Use this for initialization
	void Start () {
		bwp = ball.GetComponent<BallWithPower>();
		m_vLocalHitPos = new Vector3(0,0,0);
		// Only z of this vector is used in the distance checks, so the 2 in y has no effect on
		// them.
		m_userVect.Set(0f,2f,0);
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);


		// A full power bar counts as a release, so a player who never lets go still swings.
		if ((Input.GetMouseButtonUp(0) || bwp.m_powerBarFull) && GameEventManager.TriggerCanSwing() && !bwp.m_swinged)
		{ 
			bwp.m_swinged = true;
			bwp.m_yaw = (ball.transform.position.z - m_userVect.z);

			// Fixed window: with the ball at z 4 the swing is a hit, at z 6 it is recorded as
			// swung but missed.
			if (ball.transform.position.z - m_userVect.z <= 5.7f )
			{
				if ((ball.transform.position.z - m_userVect.z >= 0f))
				{
					bwp.m_swingIsHit = true;
				}
			}
		}
		if (bwp.m_swinged && bwp.m_swingIsHit && !bwp.m_forceAppliedToBall)
		{
			if (ball.transform.position.z - m_userVect.z >= 0)
			{
				if (ball.transform.position.z - m_userVect.z <= 0.5f)
				{
					m_tapParticle.transform.localPosition = m_vLocalHitPos;
					// The sprite's local y is divided by 100; a sprite at y 50 sends a hit
					// coordinate of 0.5.
					GameEventManager.TriggerSwing(m_hitCoor.transform.localPosition.y/100, bwp.m_yaw);
					m_tapParticle.particleEmitter.Emit();
					bwp.m_forceAppliedToBall = true;
				}
			}
		}
	}
}

}
