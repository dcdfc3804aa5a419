/*
 * Switches which camera in the array is active after an optional delay, using a coroutine so the
 * caller is not blocked.
 */
using UnityEngine;
using System.Collections;

namespace BattingPrototype {
	
	public class CameraManager : MonoBehaviour {
		
		public GameObject[] cameras;
		
		public void SelectCamera(int index)
		{
			StartCoroutine (SelectCameraHelper(index, 0.0f));
		}
		
		public void SelectCamera (int index, float waitInSeconds)
		{
			StartCoroutine (SelectCameraHelper(index, waitInSeconds));
		}
		
		public IEnumerator SelectCameraHelper (int index, float waitInSeconds)
		{
			// A negative delay is clamped, so a wait of -2 behaves like no wait.
			if (waitInSeconds < 0.0f)
				waitInSeconds = 0.0f;
			
			yield return new WaitForSeconds(waitInSeconds);
			
			// Only the camera at index stays enabled; an index outside the array disables every
			// camera.
			for(int i = 0; i < cameras.Length; i++) {
				if (i == index) {
					cameras[i].camera.enabled = true;
				} else {
					cameras[i].camera.enabled = false;
				}
			}
			
		}
		
	}
	
}
