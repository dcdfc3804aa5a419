/*
 * Spins its object about the Y axis at degreesPerSecond, scaled by frame time.
 */
using UnityEngine;

public class SlowlyRotatePlayer : MonoBehaviour {
	
	[SerializeField]
	private float degreesPerSecond = 30f;
	
	
	private void Update() {
		transform.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
	}
}
