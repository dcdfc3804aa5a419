/*
 * Scale transition that shrinks its object to a hidden scale on Awake. It tweens the object back
 * to its original scale on show and to the hidden scale on hide. Completion callbacks are routed
 * to the base handlers as in the other transitions.
 */
using UnityEngine;

public class TransitionScale : TransitionBase 
{
	private Vector3 m_vOriginalScale;
	private Vector3 m_vHiddenScale;

	[SerializeField]
	private ScaleToTween transitionIn = new ScaleToTween();
	[SerializeField]
	private ScaleToTween transitionOut = new ScaleToTween();

	protected override void OnAwake() 
	{
		m_vOriginalScale = gameObject.transform.localScale;
		m_vHiddenScale = new Vector3(0.01f,0.01f,0.01f);
		// The object starts at 0.01 on each axis, so it stays nearly invisible until TransitionIn
		// runs.
		gameObject.transform.localScale = m_vHiddenScale;

		// A zero ScaleTo counts as unset. With an original scale of (2, 2, 1), the in target
		// becomes (2, 2, 1) and the out target becomes 0.01 on each axis.
		if( transitionIn.ScaleTo == Vector3.zero )
		{
			transitionIn.ScaleTo = m_vOriginalScale;
		}

		if( transitionOut.ScaleTo == Vector3.zero )
		{
			transitionOut.ScaleTo = m_vHiddenScale;
		}

		if( transitionIn.CompleteFunction == null || transitionIn.CompleteFunction.TargetObject == null || string.IsNullOrEmpty( transitionIn.CompleteFunction.TargetFunctionName ) )
		{
			transitionIn.CompleteFunction = new TweenFunction();
			transitionIn.CompleteFunction.TargetFunctionName 	= "TransitionInComplete";
			transitionIn.CompleteFunction.TargetObject 			= gameObject;
		}

		if(transitionOut.CompleteFunction == null || transitionOut.CompleteFunction.TargetObject == null || string.IsNullOrEmpty(transitionOut.CompleteFunction.TargetFunctionName))
		{
			transitionOut.CompleteFunction = new TweenFunction();
			transitionOut.CompleteFunction.TargetFunctionName 	= "TransitionOutComplete";
			transitionOut.CompleteFunction.TargetObject 		= gameObject;
		}
	}

	public override void TransitionIn() 
	{
		base.TransitionIn();
		transitionIn.Run( gameObject );
	}

	public override void TransitionOut() 
	{
		base.TransitionOut();
		transitionOut.Run( gameObject );
	}
}
