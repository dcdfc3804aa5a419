/*
 * Static hub that passes the throw type, the pitch result and the can-throw query from callers to
 * whatever handlers are subscribed; each Trigger method does nothing when no handler is attached.
 */
using UnityEngine;

public static class GameEventManager {

	public delegate void SetThrowTypeEvent(string throwType);
	public static event SetThrowTypeEvent SetThrowType;

	public delegate void PtichBallEvent(bool bGoodPitch);
	public static event PtichBallEvent PitchBall;

	public delegate bool CanThrowBallEvent();
	public static event CanThrowBallEvent CanThrowBall;

	public static void TriggerSetThrowType(string throwType)
	{
		if (SetThrowType != null)
		{
			SetThrowType(throwType);
		}
	}

	public static void TriggerPitchBall(bool bGoodPitch)
	{
		if (PitchBall != null)
		{
			PitchBall(bGoodPitch);
		}
	}

	public static bool TriggerCanThrowBall()
	{
		if (CanThrowBall != null)
		{
			// With several handlers attached, only the last one's result is returned.
			return CanThrowBall();
		}

		return false;
	}
}
