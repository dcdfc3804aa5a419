using UnityEngine;

public class Arrow : MonoBehaviour
{
	private string m_clipName;
	private float m_normalizedTime = 0f;

	/// <summary>
	/// Position in the scrubbed clip, 0..1; the clip stretches the arrow, so this is its length.
	/// </summary>
	public float NormalizedTime
	{
		get { return m_normalizedTime; }
		set
		{
			m_normalizedTime = value;
			if (m_clipName != null)
			{
				animation[m_clipName].normalizedTime = value;
			}
		}
	}

	public void Show()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = true;
		}
	}

	public void Hide()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = false;
		}
	}

	/// <summary>
	/// Plays the clip paused, so NormalizedTime sets the pose.
	/// </summary>
	public void ScrubAnimation(string clip)
	{
		m_clipName = clip;
		animation.Play(clip);
		animation[clip].speed = 0f;
		animation[clip].normalizedTime = m_normalizedTime;
	}

	public void SetFacingDirection(Vector3 direction)
	{
		direction.y = 0f;
		if (direction != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(direction);
		}
	}

	public void SetColor(Color color)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.material.color = color;
		}
	}
}
