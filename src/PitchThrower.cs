using UnityEngine;

/// <summary>
/// The pitching test's throw: a traced pitch sets the ball's throw type and pitches it, a good
/// pitch when its score reaches the analyzer's wild-pitch threshold.
/// </summary>
public class PitchThrower : MonoBehaviour
{
	public Pitch[] m_pitches;

	void Start()
	{
		foreach (Pitch pitch in m_pitches)
		{
			Pitch p = pitch;
			p.PitchStart += delegate(float score) { ThrowPitch(p, score); };
		}
	}

	void ThrowPitch(Pitch pitch, float score)
	{
		if (!GameEventManager.TriggerCanThrowBall())
		{
			return;
		}
		GameEventManager.TriggerSetThrowType(pitch.PathName);
		GameEventManager.TriggerPitchBall(score >= pitch.PathAnalyzer.WildPitchThreshold);
	}
}
