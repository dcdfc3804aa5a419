/*
 * Debug aid that works only while all four limit colliders are enabled and the mouse button is
 * held. It casts a ray from the main camera through the cursor and draws it in the scene view. It
 * then prints which hit-area limit the ray crosses.
 */
using UnityEngine;

namespace BattingPrototype {
public class HitAreaTracer : MonoBehaviour {

	public GameObject m_topLimit;
	public GameObject m_leftLimit;
	public GameObject m_rightLimit;
	public GameObject m_bottomLimit;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (m_topLimit.gameObject.collider.enabled && m_leftLimit.gameObject.collider.enabled && m_rightLimit.gameObject.collider.enabled && m_bottomLimit.gameObject.collider.enabled)
		{
			if (Input.GetMouseButton(0))
			{
				RaycastHit hit = new RaycastHit();
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				Debug.DrawRay(ray.origin, ray.direction * 100, Color.yellow);
				// Limits are tested top, left, right, bottom, each up to 200 units. Only the first
				// hit is printed, so overlapping limits report in that order.
				if (m_topLimit.collider.Raycast(ray, out hit, 200.0f))
				{
					print("top");
				}
				else if (m_leftLimit.collider.Raycast(ray, out hit, 200.0f))
				{
					print("left");
				}
				else if (m_rightLimit.collider.Raycast(ray, out hit, 200.0f))
				{
					print("right");
				}
				else if (m_bottomLimit.collider.Raycast(ray, out hit, 200.0f))
				{
					print("bottom");
				}
			}
		}
	}
}

}
