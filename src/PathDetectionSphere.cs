/*
 * While its collider is enabled and the button is held, each sphere casts a camera ray through the
 * mouse against its own collider and reports a hit to PathAnalyzer by id.
 */
using UnityEngine;

public class PathDetectionSphere : MonoBehaviour
{
	private PathAnalyzer m_pathAnalyzer;
	public Camera Camera {
		get { return m_camera; }
		set { m_camera = value; }
	}
	private int m_id;
	private Camera m_camera;

	// Update is called once per frame
	void Update ()
	{
		if (this.collider.enabled && Input.GetMouseButton(0))
		{
			RaycastHit hit = new RaycastHit();
			Ray screenRay = m_camera.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(screenRay.origin, screenRay.direction * 100.0f, Color.yellow);
			if (collider.Raycast(screenRay, out hit, 200.0f) && hit.collider == this.collider)
			{
				m_pathAnalyzer.PathDetectionSphereHit(m_id);
			}
		}
	}
	
	/// <summary>
	/// Called from PathAnalyzer.Start; parent must carry the PathAnalyzer, which also supplies the
	/// camera.
	/// </summary>
	public void Init(int id, GameObject parent)
	{
		this.m_pathAnalyzer = parent.GetComponent<PathAnalyzer>();
		this.m_camera = m_pathAnalyzer.GameCamera;
		this.m_id = id;
	}
}
