/*
 * Moves a trail renderer to follow the pointer across a tracing plane while the button is held.
 */
using UnityEngine;

namespace BattingPrototype {
	public class SwipeTracer : MonoBehaviour {
		public TrailRenderer m_trailRenderer;
		public GameObject m_tracePlane;
	
		void Start () {
	
		}
		
		void Update () {
			
			if (m_tracePlane.collider.enabled && Input.GetMouseButton (0)) {
			
				RaycastHit hit = new RaycastHit();
	
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				Debug.DrawRay(ray.origin, ray.direction * 100.0f, Color.yellow );
				
				// Only this plane's collider is tested, up to 200 units, so other scene objects
				// cannot block the trace.
				if(m_tracePlane.collider.Raycast(ray, out hit, 200f)) {
					 m_trailRenderer.transform.position = hit.point;
				
				}
			}
		}
	}
}
