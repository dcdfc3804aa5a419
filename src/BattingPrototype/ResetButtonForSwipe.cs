/*
 * Calls Reset on the ball's BallWithSwipe component when clicked, using the reference fetched once
 * in Start.
 */
using UnityEngine;

namespace BattingPrototype {
public class ResetButtonForSwipe : MonoBehaviour {
	
	public GameObject ball;
	BallWithSwipe bws;
	
	void Start () {
		bws = ball.GetComponent<BallWithSwipe>();
	}
	
	void OnClick(){
		bws.Reset();
	}

	void Update () {
	}
}

}
