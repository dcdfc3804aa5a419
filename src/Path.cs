/*
 * Base component for a traced path. In Awake it wires its PathAnalyzer to itself and to the
 * PlaneTracer, and in SetPath it draws the pitch path's nodes with the LineRenderer. It switches
 * the renderer, the trace-plane collider and the analyzer on or off. The virtual hooks are empty
 * here for subclasses to fill.
 */
using System.Collections.Generic;
using UnityEngine;

public class Path : MonoBehaviour
{
	public PathAnalyzer m_pathAnalyzer;
	public LineRenderer m_lineRenderer;
	public PlaneTracer m_planeTracer;
	/// <summary>
	/// Null until SetPath, so PathName and Nodes throw before it.
	/// </summary>
	private iTweenPath m_path;

	public PathAnalyzer PathAnalyzer { get { return m_pathAnalyzer; } }
	public LineRenderer LineRenderer { get { return m_lineRenderer; } }
	public string PathName { get { return m_path.pathName; } }
	public List<Vector3> Nodes { get { return m_path.nodes; } }
	public Camera GameCamera { get { return m_pathAnalyzer != null ? m_pathAnalyzer.GameCamera : null; } }

	public DetectionDirection DetectionDirection
	{
		get { return m_pathAnalyzer.DetectionDirection; }
		set { m_pathAnalyzer.DetectionDirection = value; }
	}

	/// <summary>
	/// The Unity messages forward to public virtual methods so that subclasses override those.
	/// </summary>
	void Awake() { OnAwake(); }
	void Start() { OnStart(); }

	public virtual void OnAwake()
	{
		if (m_pathAnalyzer != null)
		{
			// Done in Awake so the analyzer has its path and tracer before any Start runs.
			m_pathAnalyzer.m_path = this;
			m_pathAnalyzer.m_planeTracer = m_planeTracer;
		}
	}

	public virtual void OnStart()
	{
	}

	/// <summary>
	/// Takes the pitch path; must be called before the analyzer's Start, which reads the nodes.
	/// </summary>
	public void SetPath(iTweenPath path)
	{
		m_path = path;
		if (m_lineRenderer != null)
		{
			// The vertex count is set first because SetPosition only accepts indices below it.
			m_lineRenderer.SetVertexCount(m_path.nodes.Count);
			for (int i = 0; i < m_path.nodes.Count; ++i)
			{
				m_lineRenderer.SetPosition(i, m_path.nodes[i]);
			}
		}
	}

	public virtual void StartPathDetection()
	{
	}

	public virtual void PathAnalyzed(float score)
	{
	}

	public virtual void SetEnabled(bool bEnabled)
	{
		if (m_lineRenderer != null)
		{
			m_lineRenderer.enabled = bEnabled;
		}
		if (m_planeTracer != null)
		{
			m_planeTracer.m_tracePlane.collider.enabled = bEnabled;
		}
		if (m_pathAnalyzer != null)
		{
			m_pathAnalyzer.SetEnabled(bEnabled);
		}
	}

	/// <summary>
	/// Unlike SetEnabled(false), leaves the analyzer as it is.
	/// </summary>
	public void Hide()
	{
		if (m_lineRenderer != null)
		{
			m_lineRenderer.enabled = false;
		}
		if (m_planeTracer != null)
		{
			m_planeTracer.m_tracePlane.collider.enabled = false;
		}
	}
}
