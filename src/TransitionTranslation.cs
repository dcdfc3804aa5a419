/*
 * Slides an object in and out by tweening its local position with two MoveToTween settings
 * objects. OnAwake records where the object sits as the resting point, works out the start and
 * exit points and moves the object to the start. TransitionIn and TransitionOut then tween toward
 * the resting and exit points, mirrored on x when the inherited invert flag is set. Unless
 * configured otherwise, each tween's completion calls TransitionInComplete or
 * TransitionOutComplete on this object.
 */
using UnityEngine;

public class TransitionTranslation : TransitionBase
{
	[SerializeField]
	MoveToTween transitionIn = new MoveToTween();
	
	[SerializeField]
	MoveToTween transitionOut = new MoveToTween();

	[SerializeField]
	bool m_OverrideTransitionPositions = false;

	[SerializeField]
	Vector3 m_TransitionInStartPosition = Vector3.zero;

	[SerializeField]
	Vector3 m_TransitionOutEndPosition = Vector3.zero;

	Vector3 m_vStartPosition = Vector3.zero;
	Vector3 m_vTransitionInPosition = Vector3.zero;
	Vector3 m_vTransitionOutPosition = Vector3.zero;

	protected override void OnAwake()
	{
		// Setup the in/end positions.
		m_vTransitionInPosition = gameObject.transform.localPosition;
		
		if(m_OverrideTransitionPositions == true)
		{
			m_vStartPosition = m_TransitionInStartPosition;
			m_vTransitionOutPosition = m_TransitionOutEndPosition;
		}
		else
		{
			// Without overrides only x changes: an object resting at (100, 50, 0) starts at (1280,
			// 50, 0) and exits to (-1280, 50, 0).
			m_vStartPosition = new Vector3(1280, m_vTransitionInPosition.y, m_vTransitionInPosition.z);
			m_vTransitionOutPosition = new Vector3(-1280, m_vTransitionInPosition.y, m_vTransitionInPosition.z);
		}
		
		// Set the start position for the transition...
		gameObject.transform.localPosition = m_vStartPosition;
		
		// Set the transition settings if they are not set...
		if(transitionIn.Position == Vector3.zero)
		{
			transitionIn.Position = m_vTransitionInPosition;
		}
		if(transitionOut.Position == Vector3.zero)
		{
			transitionOut.Position = m_vTransitionOutPosition;
		}

		// Set default callback functions on iTween if they're not set...
		if(transitionIn.CompleteFunction == null || transitionIn.CompleteFunction.TargetObject == null || string.IsNullOrEmpty(transitionIn.CompleteFunction.TargetFunctionName) == true)
		{
			transitionIn.CompleteFunction = new TweenFunction { TargetFunctionName = "TransitionInComplete", TargetObject = gameObject };
		}
		if(transitionOut.CompleteFunction == null || transitionOut.CompleteFunction.TargetObject == null || string.IsNullOrEmpty(transitionOut.CompleteFunction.TargetFunctionName) == true)
		{
			transitionOut.CompleteFunction = new TweenFunction { TargetFunctionName = "TransitionOutComplete", TargetObject = gameObject };
		}
	}

	public override void TransitionIn()
	{
		base.TransitionIn();

		Vector3 vStartPosition = gameObject.transform.localPosition;
		Vector3 vTransitionInPosition = m_vTransitionInPosition;

		// Mirroring negates x at both ends: start (1280, 50, 0) and rest (100, 50, 0) become
		// (-1280, 50, 0) and (-100, 50, 0).
		if(m_bInvertDirection == true)
		{
			vStartPosition.x *= -1;
			vTransitionInPosition.x *= -1;
		}

		// The object is placed before Run so the tween begins from the mirrored start.
		gameObject.transform.localPosition = vStartPosition;
		transitionIn.Position = vTransitionInPosition;

		transitionIn.Run(gameObject);
	}
	
	public override void TransitionOut()
	{
		base.TransitionOut();

		Vector3 vTransitionOutPosition = m_vTransitionOutPosition;
		if(m_bInvertDirection == true)
		{
			vTransitionOutPosition.x *= -1;
		}

		transitionOut.Position = vTransitionOutPosition;
		transitionOut.Run(gameObject);
	}
}
