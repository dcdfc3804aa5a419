/*
 * Keeps the screen orientation in line with how the device is held. It re-reads the accelerometer
 * whenever the reported device orientation differs from the stored one, and logs both values on
 * every physics step.
 */
using UnityEngine;

namespace BattingPrototype {
	public class OrientationManager : MonoBehaviour {
	
	  public DeviceOrientation orientation;
	  
	  void Start() {
	  
	    AdjustScreenOrientation();
	  
	  }
	  
	  void FixedUpdate() {
	    // Comparing with the saved value keeps the check from running on every step.
	    if (Input.deviceOrientation != orientation) {
	      AdjustScreenOrientation();
	    }
		
	    Debug.Log("Current Orientation: " + Input.deviceOrientation);
	    Debug.Log("Saved Orientation: " + orientation);
	  }
	  
	  void AdjustScreenOrientation() {
	    orientation = Input.deviceOrientation;
		    
	    if (Vector3.Dot(Input.acceleration.normalized, new Vector3(1,0,0)) > 0.8){
	        Screen.orientation = ScreenOrientation.LandscapeRight;
	    }else if (Vector3.Dot(Input.acceleration.normalized, new Vector3(-1,0,0)) > 0.8){
	        Screen.orientation = ScreenOrientation.LandscapeLeft;
	    }else if (Vector3.Dot(Input.acceleration.normalized, new Vector3(0,0,1)) < 0.8){
	        Screen.orientation = ScreenOrientation.Portrait;
	    }else if (Vector3.Dot(Input.acceleration.normalized, new Vector3(0,0,-1)) < 0.8){
	        Screen.orientation = ScreenOrientation.PortraitUpsideDown;
	    }
	  }
	}
}
