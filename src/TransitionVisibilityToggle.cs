/*
 * Transitions with no animation: each call reports completion right after the base step.
 */
using UnityEngine;

public class TransitionVisibilityToggle : TransitionBase
{
	public override void TransitionIn()
	{
		base.TransitionIn();
		
		TransitionInComplete();
	}
	
	public override void TransitionOut()
	{
		base.TransitionOut();
		
		TransitionOutComplete();
	}
}
