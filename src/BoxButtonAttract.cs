using UnityEngine;

/// <summary>
/// Pulses a button to draw the eye while active.
/// </summary>
public class BoxButtonAttract : MonoBehaviour
{
	[SerializeField] private float pulseScale = 1.1f;
	[SerializeField] private float pulseTime = 0.5f;

	public void Activate()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * pulseScale, "time", pulseTime, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
	}

	public void Deactivate()
	{
		iTween.Stop(gameObject);
		transform.localScale = Vector3.one;
	}
}
