/*
 * Relays trigger enter and exit to the linked Ball, and on each physics step stops the ball's
 * tween when an OutOfBounds-layer collider lies within one unit.
 */
using UnityEngine;

public class CollisionHandler : MonoBehaviour
{
	public Ball m_ball;

	void OnTriggerEnter(Collider other)
	{
		m_ball.HandleTriggerEnter(other);
	}

	void OnTriggerExit(Collider other)
	{
		m_ball.HandleTriggerExit(other);
	}

	void FixedUpdate()
	{
		Collider[] hitColliders = Physics.OverlapSphere(transform.position , 1.0f);
		
		for (int i = 0; i < hitColliders.Length; i++) 
		{
			if(hitColliders[i] == collider)
				continue;
			
			if(hitColliders[i].gameObject.layer == LayerMask.NameToLayer("OutOfBounds"))
			{
				m_ball.StopTweenToPosition();
			}
		}
	}
}
