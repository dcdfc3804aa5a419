/*
 * Calls Reset on the ball's BallWithPower component when clicked; the component is looked up once
 * in Start.
 */
using UnityEngine;

namespace BattingPrototype {
public class ResetButton : MonoBehaviour {
	
	public GameObject ball;
	BallWithPower bwp;
	
	void Start () {
		bwp = ball.GetComponent<BallWithPower>();
	}
	
	void OnClick(){
		bwp.Reset();
	}

	void Update () {
	}
}

}
