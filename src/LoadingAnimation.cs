/*
 * Animates a loading label every half second, cycling one, two and three dots. numDots starts at
 * 3, so the first tick wraps to one dot.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour {
	
	[SerializeField]
	private UILabel loadingLabel;
	
	private float updateTime = 0.5f;
	private int numDots = 3;
	
	void Update() {
		updateTime -= Time.deltaTime;
		if (updateTime <= 0) {
			updateTime = 0.5f;
			numDots++;
			if (numDots > 3) {
				numDots = 1;
			}
			string loadingString = "Loading";
			for (int i = 0; i < numDots; i++) {
				loadingString += ".";
			}
			loadingLabel.text = loadingString;
		}
	}
}
