/*
 * Static hub that links pitching, swinging and their permission checks through four events. Each
 * Trigger method does nothing, or returns false, when no handler is subscribed, so callers need no
 * null checks.
 */
using UnityEngine;

namespace BattingPrototype {
	public static class GameEventManager {

		public delegate void ThrowBallEvent();

		public static event ThrowBallEvent ThrowBall;
		
		public delegate bool CanThrowBallEvent();
	
		public static event CanThrowBallEvent CanThrowBall;

		public delegate void SwingEventvent(float hitPoint, float distance);

		public static event SwingEventvent Swing;

		public delegate bool CanSwingEvent();
		
		public static event CanSwingEvent CanSwing;


		public static void TriggerThrowBall ()
		{
			if (ThrowBall != null)
				ThrowBall ();
		}


		public static void TriggerSwing (float hitPoint, float distance)
		{
			if (Swing != null)
				Swing (hitPoint, distance);
		}

		/// <summary>
		/// With several subscribers the multicast call returns only the value of the last handler
		/// invoked.
		/// </summary>
		public static bool TriggerCanThrowBall() {
		
			if (CanThrowBall != null)
				return CanThrowBall ();
			else
				return false;
		}
		
		public static bool TriggerCanSwing()
		{
			if (CanSwing != null)
				return CanSwing();
			else
				return false;
		}
		
	}

}
