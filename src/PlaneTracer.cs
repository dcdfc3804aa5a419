/*
 * Moves a trail renderer to the point on a trace plane under the mouse while the left button is
 * held and the plane's collider is enabled, so the trail draws the traced path.
 */
using UnityEngine;

public class PlaneTracer : MonoBehaviour 
{
	#region References

	public TrailRenderer m_trailRenderer;
	public GameObject m_tracePlane;
	public Camera m_camera;

	#endregion

	public TrailRenderer TrailRenderer { get { return m_trailRenderer; } }

	void Update () 
	{
		if (m_tracePlane.collider.enabled && Input.GetMouseButton(0)) 
		{
			RaycastHit hit = new RaycastHit ();

			Ray ray = m_camera.ScreenPointToRay (Input.mousePosition);

			Debug.DrawRay (ray.origin, ray.direction * 100, Color.yellow);

			// If the ray misses the plane within 200 units, the trail stays where it was.
			if (m_tracePlane.collider.Raycast (ray, out hit,  200))
			{
				m_trailRenderer.transform.position = hit.point;
			}
		}
	}

	public void SetTraceColor(Color color)
	{
		m_trailRenderer.materials [0].SetColor ("_TintColor",color);
	}

	public Vector3 GetTracePosition()
	{
		return m_trailRenderer.transform.position;
	}
}
