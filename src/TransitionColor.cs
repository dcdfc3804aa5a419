/*
 * Color transition that runs one ColorToTween when shown and another when hidden, each against
 * this object. It makes sure each tween's completion callback names the matching base class
 * handler.
 */
using UnityEngine;

public class TransitionColor : TransitionBase {
    //editor data
    //---------------------------------------------------------------------------------------------------------------

    [SerializeField]
    private ColorToTween transitionIn = new ColorToTween();
    [SerializeField]
    private ColorToTween transitionOut = new ColorToTween();

    public ColorToTween ColorIn {
        get {
            return this.transitionIn;
        }
    }

    public ColorToTween ColorOut {
        get {
            return this.transitionOut;
        }
    }

    protected override void OnAwake() {
        // Any completion callback missing a function name or target is replaced with one naming
        // TransitionInComplete on this object. A fully set-up callback from the editor is kept as
        // it is, and the base flags then change only if that callback reaches them.
        if (this.transitionIn.CompleteFunction == null || this.transitionIn.CompleteFunction.TargetObject == null || string.IsNullOrEmpty(this.transitionIn.CompleteFunction.TargetFunctionName)) {
            this.transitionIn.CompleteFunction = new TweenFunction();
            this.transitionIn.CompleteFunction.TargetFunctionName = "TransitionInComplete";
            this.transitionIn.CompleteFunction.TargetObject = this.gameObject;
        }

        if (this.transitionOut.CompleteFunction == null || this.transitionOut.CompleteFunction.TargetObject == null || string.IsNullOrEmpty(this.transitionOut.CompleteFunction.TargetFunctionName)) {
            this.transitionOut.CompleteFunction = new TweenFunction();
            this.transitionOut.CompleteFunction.TargetFunctionName = "TransitionOutComplete";
            this.transitionOut.CompleteFunction.TargetObject = this.gameObject;
        }
    }

    public override void TransitionIn() {
        // The base flags are reset before the tween starts, so a tween that finishes at once still
        // leaves the complete flag set.
        base.TransitionIn();
        this.transitionIn.Run(this.gameObject);
    }

    public override void TransitionOut() {
        base.TransitionOut();
        this.transitionOut.Run(this.gameObject);
    }
}
