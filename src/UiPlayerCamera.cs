/*
 * Scales the camera's field of view once at start by the screen's aspect ratio relative to the
 * serialized base size.
 */
using UnityEngine;

public class UiPlayerCamera : MonoBehaviour {
	/// <summary>
	/// Base screen resolution, iPhone 3/3GS
	/// </summary>
	[SerializeField] private float baseScreenWidth = 320;
	[SerializeField] private float baseScreenHeight = 480;
	
	void Start () {
		// calc ratio
		var normAspectRatio = baseScreenWidth / baseScreenHeight;

		var currentWidth = ScreenManager.ScreenDipWidth;
		var currentHeight = ScreenManager.ScreenDipHeight;

		var currentAspectRatio = currentWidth / currentHeight;
		
		// For example, a 360 by 640 screen gives 0.5625 / 0.667, so a field of view of 60 becomes
		// about 50.6.
		camera.fieldOfView = (camera.fov * currentAspectRatio) / normAspectRatio;
	}
}
