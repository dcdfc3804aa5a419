/*
 * Eases this object's rotation towards a target each LateUpdate and restores its Awake rotation on
 * Reset.
 */
using UnityEngine;

public class SmoothLookAtTransform : MonoBehaviour
{
	public Transform m_target;
	public float m_damping = 6.0f;
	private Quaternion m_originalRotation;

	public Transform Target { get { return m_target; } set { m_target = value; } }

	void Awake() { OnAwake(); }
	void LateUpdate() { OnLateUpdate(); }

	public virtual void OnAwake()
	{
		m_originalRotation = transform.rotation;
	}

	/// <summary>
	/// Turns this transform a little each frame towards the target.
	/// </summary>
	public virtual void OnLateUpdate()
	{
		if (m_target != null)
		{
			Quaternion lookRotation = Quaternion.LookRotation(m_target.position - transform.position);
			// The Slerp fraction is deltaTime times damping, e.g. 60 fps and damping 6 give 0.1 of
			// the remaining turn per frame; Slerp clamps fractions above 1.
			transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * m_damping);
		}
	}

	public virtual void Reset()
	{
		m_target = null;
		transform.rotation = m_originalRotation;
	}
}
