/*
 * Turns a world-space path into hidden detection spheres, projects each sphere to screen space,
 * and scores how closely a mouse drag follows them. SetEnabled arms only the first sphere.
 * Touching that sphere, reported through PathDetectionSphereHit, starts detection and enables the
 * rest. Update then samples the drag wherever it crosses each ideal point and colours the trail by
 * the worst deviation so far. On release, or after the last point, AnalyzePath sends a final score
 * to the path. Start must run before SetEnabled, since it builds the sphere and flag lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Update crosses a point when x reaches or passes it (HorizontalLeft), when x drops to or below it
/// (HorizontalRight), or when y reaches or passes it (VerticalUp).
/// </summary>
public enum DetectionDirection
{
	HorizontalLeft,
	HorizontalRight,
	VerticalUp
}

public class PathAnalyzer : MonoBehaviour
{
	// Public properties
	public bool DidFinishPath {
		// True once the last sphere has been hit; throws before Start, or if no spheres exist.
		get { return m_idDetectionOrder [m_idDetectionOrder.Count - 1]; }
	}
	
	public DetectionDirection DetectionDirection {
		get { return this.m_detectionDirection; }
		set { this.m_detectionDirection = value; }
	}
	
	public Camera GameCamera {
		get { return m_camera; }
	}
	
	public float MinPathVariance {
		get { return this.m_minPathVariance; }
		set { this.m_minPathVariance = value; }
	}
	
	public float MaxPathVariance {
		get { return this.m_maxPathVariance; }
		set { this.m_maxPathVariance = value; }
	}
	
	// Prefabs
	[HideInInspector]
	public Path m_path;
	[HideInInspector]
	public PlaneTracer m_planeTracer;
	public GameObject m_pathDetectionSpherePrefab;
	
	// Scene references
	public Camera m_camera;
	
	// Level specific settings
	private static readonly int NodesPerSegment = 3;
	private DetectionDirection m_detectionDirection = DetectionDirection.HorizontalLeft;
	private float m_minPathVariance = 0.01f;
	private float m_maxPathVariance = 0.1f;
	
	// Path detection globals
	private enum DetectionState {
		Deactivated,
		Activated,
		Detecting
	};
	private DetectionState m_currentDtectionState;
	
	// Accuracy colors
	public Color32 m_highAccuracyColor = new Color32( 0, 153, 17, 255 );
	public Color32 m_mediumAccuracyColor = new Color32( 255, 223, 0, 255 );
	public Color32 m_lowAccuracyColor = new Color32( 206, 22, 32, 255 );
	
	// Path detection internals
	private int m_currentTraceIndex;
	/// <summary>
	/// Indexed by sphere id, so index i lines up with m_idealScreenPath[i] and
	/// m_idDetectionOrder[i].
	/// </summary>
	private List<GameObject> m_detectionSpheres = new List<GameObject>();
	private List<bool> m_idDetectionOrder;
	private List<Vector2> m_idealScreenPath = new List<Vector2>();
	/// <summary>
	/// Filled in step with m_currentTraceIndex, so its count is the index of the next ideal point
	/// to cross.
	/// </summary>
	private List<Vector2> m_traceScreenPath = new List<Vector2>();
	private readonly float BadTouchTimeLimit = 0.1f;
	public readonly float WildPitchThreshold = 0.4f;
	private float lastBadTouchTime;
	/// <summary>
	/// Last crossing point, in width-normalized units; Vector3.zero means unseeded.
	/// </summary>
	private Vector3 lastInput = Vector3.zero;
	
	/// <summary>
	/// Scores of 0.8 and up blend from high towards medium, 0.4 up to 0.8 from medium towards low,
	/// and anything lower is plain low. Does nothing without a trail renderer.
	/// </summary>
	private void UpdateTraceColor(float accuracy)
	{
		if (m_planeTracer.TrailRenderer)
		{
			Color newTraceColor = Color.white;
			if (accuracy >= 0.8f)
			{
				newTraceColor = Color.Lerp(m_highAccuracyColor, m_mediumAccuracyColor, Utilities.Remap(accuracy, 1.0f, 0.8f, 0.0f, 1.0f));
			}
			else if (accuracy < 0.8f && accuracy >= 0.4f)
			{
				newTraceColor = Color.Lerp(m_mediumAccuracyColor, m_lowAccuracyColor, Utilities.Remap(accuracy, 0.85f, 0.5f, 0.0f, 1.0f));
			}
			else
			{
				newTraceColor = m_lowAccuracyColor;
			}
			
			m_planeTracer.SetTraceColor(newTraceColor);
		}
	}
	
	void Start ()
	{
		int sphereId = 0;
		// Each node but the last gives NodesPerSegment spheres at 0, 1/3 and 2/3 of the way to the
		// next node; the last node gives one. For example, 4 nodes give 3*3+1 = 10 spheres, with
		// ids 0 to 9 in path order.
		for (int segmentId = 0; segmentId < m_path.Nodes.Count; ++segmentId)
		{
			int divisions = 1;
			Vector3 startSegmentPos = m_path.Nodes[segmentId];
			Vector3 endSegmentPos = m_path.Nodes[segmentId];
			Vector3 segmentDelta = Vector3.zero;
			
			if (segmentId != m_path.Nodes.Count - 1)
			{
				divisions = NodesPerSegment;
				endSegmentPos = m_path.Nodes[segmentId + 1];
				segmentDelta = (endSegmentPos - startSegmentPos);
			}
			
			float division = 1.0f / (float)(divisions);
			for (int division_i = 0; division_i < divisions; ++division_i)
			{
				GameObject detectionSphere = (GameObject)Instantiate(m_pathDetectionSpherePrefab);
				detectionSphere.transform.position = startSegmentPos + ((float)division_i * segmentDelta * division);
				detectionSphere.collider.enabled = false;
				detectionSphere.renderer.enabled = false;
				
				PathDetectionSphere pathSphere = detectionSphere.GetComponent<PathDetectionSphere>();
				pathSphere.Init(sphereId, this.gameObject);
				
				// Attach to the PathAnalyzer object
				detectionSphere.transform.parent = this.transform;
				
				// Add this ball to the list
				m_detectionSpheres.Add(detectionSphere);
				sphereId++;
				
				// Determine where on the screen this circle is
				Vector2 screenLocation = (Vector2)Utilities.WorldToScreenPos(m_camera, detectionSphere.transform.position);
				// This is a bit sketchy, but I assume that the path is looking in a certain direction
				screenLocation.y = (screenLocation.y * Screen.height) / Screen.width;
				m_idealScreenPath.Add(screenLocation);
			}
		}
			
		// One false flag per sphere; Capacity equals the sphere count passed here.
		m_idDetectionOrder = new List<bool>(m_detectionSpheres.Count);
		for (int i = 0; i < m_idDetectionOrder.Capacity; ++i)
		{
			m_idDetectionOrder.Add(false);
		}
	}
	
	void Update ()
	{
		// Read in input, read every tap
		if (m_currentDtectionState == DetectionState.Detecting)
		{
			// End condition
			if (Input.GetMouseButtonUp(0) || m_currentTraceIndex >= m_idealScreenPath.Count)
			{
				AnalyzePath();
			}
			else
			{
				// Update the trace
				Vector2 input_pos = Input.mousePosition;
				input_pos.x /= Screen.width;
				input_pos.y /= Screen.width;
				
				// Offsets the seed so the first slope has a non-zero dx.
				if (lastInput == Vector3.zero)
				{
					lastInput = input_pos;
					lastInput.x -= 0.01f;
				}
				
				bool isWildBounce = false;
				
				if (!isWildBounce)
				{
					float dx = input_pos.x - lastInput.x;
					float dy = input_pos.y - lastInput.y;
					
					if (dx == 0.0f)
					{
						dx = 0.0001f;
					}
					
					// Slope from the last crossing point to the current input.
					float m = dy / dx;
					
					if (m_detectionDirection == DetectionDirection.HorizontalLeft)
					{
						// A fast drag can pass several points in one frame, so each one is
						// recorded, projected along the slope to that point's x. Point 0 records
						// the ideal point itself, so the trace starts with zero error.
						while (m_currentTraceIndex < m_idealScreenPath.Count && input_pos.x >= m_idealScreenPath[m_currentTraceIndex].x)
						{
							// We crossed a boundary
							// Want to find the projection of this line at the target x
							float target_x = m_idealScreenPath[m_currentTraceIndex].x;
							float target_y = input_pos.y - m * (input_pos.x - target_x);
							
							lastInput.x = target_x;
							lastInput.y = target_y;
							
							if (m_currentTraceIndex == 0)
							{
								m_traceScreenPath.Add(m_idealScreenPath[0]);
							}
							else
							{
								m_traceScreenPath.Add(lastInput);
							}
							
							m_currentTraceIndex++;
						}
					}
					else if (m_detectionDirection == DetectionDirection.HorizontalRight)
					{
						while (m_currentTraceIndex < m_idealScreenPath.Count && input_pos.x <= m_idealScreenPath[m_currentTraceIndex].x)
						{
							float target_x = m_idealScreenPath[m_currentTraceIndex].x;
							float target_y = input_pos.y - m * (input_pos.x - target_x);
							
							lastInput.x = target_x;
							lastInput.y = target_y;
							
							if (m_currentTraceIndex == 0)
							{
								m_traceScreenPath.Add(m_idealScreenPath[0]);
							}
							else
							{
								m_traceScreenPath.Add(lastInput);
							}
							
							m_currentTraceIndex++;
						}
					}
					else if (m_detectionDirection == DetectionDirection.VerticalUp)
					{
						while (m_currentTraceIndex < m_idealScreenPath.Count && input_pos.y >= m_idealScreenPath[m_currentTraceIndex].y)
						{
							// Uses the inverse slope to find x at the point's y, measured from
							// lastInput.
							float mp = (m != 0.0f) ? 1.0f / m : 0.0f;
							float target_y = m_idealScreenPath[m_currentTraceIndex].y;
							float target_x = lastInput.x + mp * (target_y - lastInput.y);
							
							lastInput.x = target_x;
							lastInput.y = target_y;
							
							if (m_currentTraceIndex == 0)
							{
								m_traceScreenPath.Add(m_idealScreenPath[0]);
							}
							else
							{
								m_traceScreenPath.Add(lastInput);
							}
							
							m_currentTraceIndex++;
						}
					}
				}
			}
			
			// Check our current accuracy
			float path_dx = 0.0f;
			// Accuracy is the largest distance between a crossed point and its ideal partner; with
			// nothing crossed it stays 0.
			for (int path_i = 0; path_i < m_traceScreenPath.Count; ++path_i)
			{
				float current_dx = (m_idealScreenPath[path_i] - m_traceScreenPath[path_i]).magnitude;
				if (current_dx > path_dx)
				{
					path_dx = current_dx;
				}
			}
			
			// Remap the accuracy
			if (m_traceScreenPath.Count > 0)
			{
				// The bounds go in as max then min variance against 0 then 1, so larger deviation
				// gives a lower score.
				path_dx = Utilities.Remap(path_dx, m_maxPathVariance, m_minPathVariance, 0.0f, 1.0f);
			}
			
			UpdateTraceColor(path_dx);
		}
	}
	
	public void AnalyzePath()
	{
		float path_dx = 0.0f;
		for (int path_i = 0; path_i < m_traceScreenPath.Count; ++path_i)
		{
			float current_dx = (m_idealScreenPath[path_i] - m_traceScreenPath[path_i]).magnitude;
			if (current_dx > path_dx)
			{
				path_dx = current_dx;
			}
		}
		
		// Remap the accuracy
		if (m_traceScreenPath.Count > 0)
		{
			path_dx = Utilities.Remap(path_dx, m_maxPathVariance, m_minPathVariance, 0.0f, 1.0f);
			// Scaled by the square root of the share of points crossed, capped at 1. For example,
			// 0.9 after 6 of 10 points becomes 0.9*sqrt(0.6), about 0.70.
			float percentagePathTraversed = Mathf.Min((float)m_traceScreenPath.Count / (float)m_idealScreenPath.Count, 1.0f);
			path_dx *= Mathf.Sqrt(percentagePathTraversed);
		}
		
		Debug.Log("Score " + path_dx);
		UpdateTraceColor(path_dx);
		// Stops further analysis and sphere hits until SetEnabled runs again.
		m_currentDtectionState = DetectionState.Deactivated;
		m_path.PathAnalyzed(path_dx);
	}
	
	// Must always be called from a sphere
	public void PathDetectionSphereHit(int id)
	{
		// Only sphere 0 is live while Activated, so a trace always starts there.
		if (m_currentDtectionState == DetectionState.Activated)
		{
			m_currentDtectionState = DetectionState.Detecting;
			m_traceScreenPath.Clear();
			m_currentTraceIndex = 0;
			
			foreach(GameObject obj in m_detectionSpheres)
			{
				obj.collider.enabled = true;
			}
			
			m_detectionSpheres[id].collider.enabled = false;
			m_idDetectionOrder[id] = true;
			m_path.StartPathDetection();
		}
		else if (m_currentDtectionState == DetectionState.Detecting)
		{
			// Disabling the collider makes each sphere report once per trace.
			m_detectionSpheres[id].collider.enabled = false;
			m_idDetectionOrder[id] = true;
		}
	}
	
	/// <summary>
	/// Hides and disables every sphere first; enabling then arms sphere 0 alone and clears the hit
	/// flags.
	/// </summary>
	public void SetEnabled(bool bEnabled)
	{
		foreach(GameObject obj in m_detectionSpheres)
		{
			obj.renderer.enabled = false;
			obj.collider.enabled = false;
		}
		
		if (bEnabled)
		{
			m_detectionSpheres[0].collider.enabled = true;
			m_currentDtectionState = DetectionState.Activated;
			for (int i = 0; i < m_idDetectionOrder.Count; ++i)
			{
				m_idDetectionOrder[i] = false;
			}
		}
		else
		{
			m_currentDtectionState = DetectionState.Deactivated;
		}
	}
}
