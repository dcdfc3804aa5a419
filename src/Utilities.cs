using UnityEngine;

/// <summary>
/// Small maths and formatting helpers shared by the screens, the micro games and the data layer.
/// </summary>
public static class Utilities
{
	/// <summary>
	/// Additive scene loads run synchronously; asynchronous loading is not used.
	/// </summary>
	public static readonly bool UseAsyncLoad = false;

	/// <summary>
	/// Linear and unclamped: values outside the first range extrapolate, and reversed ranges work.
	/// </summary>
	public static float Remap(float value, float fromA, float fromB, float toA, float toB)
	{
		return toA + (value - fromA) * (toB - toA) / (fromB - fromA);
	}

	public static string GetNumberSuffix(int number)
	{
		// 11, 12 and 13 take "th" like every other teen.
		if (number % 100 >= 11 && number % 100 <= 13)
		{
			return "th";
		}

		switch (number % 10)
		{
			case 1: return "st";
			case 2: return "nd";
			case 3: return "rd";
			default: return "th";
		}
	}

	/// <summary>
	/// Screen diagonal in inches.
	/// </summary>
	public static float GetScreenDiagonal()
	{
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
	}

	/// <summary>
	/// Angle in degrees from 0 to 180.
	/// </summary>
	public static float AngleBewtweenVectors(Vector3 a, Vector3 b)
	{
		return Vector3.Angle(a, b);
	}

	/// <summary>
	/// Angle in degrees from -180 to 180 about the up axis: negative when b lies counter-clockwise
	/// of a seen from above (e.g. a = right, b = forward).
	/// </summary>
	public static float SignedAngleBetweenVectors(Vector3 a, Vector3 b)
	{
		float angle = Vector3.Angle(a, b);
		return (Vector3.Cross(a, b).y < 0f) ? -angle : angle;
	}

	public static float GetDistanceXZ(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	public static float GetDistanceXY(Vector2 a, Vector2 b)
	{
		return Vector2.Distance(a, b);
	}

	/// <summary>
	/// Euclidean distance in RGB, from 0 (same colour) to about 1.73 (black to white).
	/// </summary>
	public static float GetColorDistance(Color a, Color b)
	{
		float dr = a.r - b.r;
		float dg = a.g - b.g;
		float db = a.b - b.b;
		return Mathf.Sqrt(dr * dr + dg * dg + db * db);
	}

	/// <summary>
	/// Screen position normalised to 0..1 on each axis (viewport space).
	/// </summary>
	public static Vector3 WorldToScreenPos(Camera camera, Vector3 worldPos)
	{
		return camera.WorldToViewportPoint(worldPos);
	}
}
