/*
 * Each frame, scales the object by its local height, keeping the starting x and z scale with y
 * zeroed.
 */
using UnityEngine;

public class ScaleWithDistanceToParent : MonoBehaviour 
{
	private Vector3 defaultScale;
	public float maxScaleMultiplier = 5f;
	private float minScaleMultiplier = 1f;

	void Awake () 
	{
		defaultScale = new Vector3(transform.localScale.x, 0f, transform.localScale.z) ;
	}
	
	// Update is called once per frame
	void LateUpdate() {
		// LateUpdate runs after every Update, so this uses this frame's final local position.
		transform.localScale = defaultScale * Utilities.Remap(transform.localPosition.y, -0.075f, -50f, minScaleMultiplier, maxScaleMultiplier);
	}
}
