/*
 * Rotation transition: one RotateToTween plays on show and another on hide. Any incomplete
 * completion callback is pointed at this object's TransitionInComplete or TransitionOutComplete so
 * that the base flags get set.
 */
using UnityEngine;

public class TransitionRotate : TransitionBase 
{
	[SerializeField]
	private RotateToTween transitionIn = new RotateToTween();
	[SerializeField]
	private RotateToTween transitionOut = new RotateToTween();

	protected override void OnAwake() 
	{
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
		// Flags are reset first so that the tween's completion callback is not overwritten
		// afterwards.
		base.TransitionIn();
		transitionIn.Run( gameObject );
	}

	public override void TransitionOut() 
	{
		base.TransitionOut();
		transitionOut.Run( gameObject );
	}
}
