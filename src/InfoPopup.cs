/*
 * Overlay that shows a message sliding in from the right, holds it for the duration plus 0.3 s,
 * slides it out to the left, hides the overlay, and calls the callback 0.3 s later. Show packs its
 * arguments in the order that OnShow(params) unpacks them: message, duration, anchor panel,
 * callback and font flag.
 */
using System.Collections;
using UnityEngine;

public class InfoPopup : ScreenBase
{    
    [SerializeField] private UILabel messageLabel;    
    [SerializeField] private UISprite frame;
    [SerializeField] private TransitionTargets messageTransition;
    [SerializeField] private UIAnchor anchor;
    [SerializeField] private float backgroundAnimTime = 0.3f;

    private string message = string.Empty;
    private float duration = 0.5f;

    private Vector3 defaultLabelSize;
    
    private System.Action animCompleteCallback = null;

    public override void OnStart()
    {                
        // The scale is captured once so that enlarging it in OnShow never compounds across shows.
        defaultLabelSize = messageLabel.transform.localScale;
    }

    public static void Show(string message, float duration = 0.5f, UIPanel panelToAnchor = null, System.Action animCompleteCallback = null, bool useAlternateFont = false)
    {        
        ScreenManager.ShowOverlay("InfoPopup", message, duration, panelToAnchor, animCompleteCallback, useAlternateFont);
    }

    protected override void OnShow()
    {
        OnShow("SUNFLOWER SEEDS ACTIVE!", 1.0f, null, null, false);
    }

    /// <summary>
    /// Expects exactly five arguments in Show's order; an argument of the wrong type makes its cast
    /// throw.
    /// </summary>
    protected override void OnShow(params object [] args)
    {
        message = (string)args[0];
        duration = (float)args[1];
        anchor.panelContainer = (UIPanel)args[2];
        animCompleteCallback = (System.Action)args[3];
        bool useBrushFont = (bool)args[4];

        if(useBrushFont)
        {            
            // Scales the label to 1.25 times the default, for example (20, 20, 1) becomes (25, 25,
            // 1.25).
            messageLabel.transform.localScale = defaultLabelSize * 1.25f;
        }
        else
        {
            messageLabel.transform.localScale = defaultLabelSize;
        }

        StartCoroutine(AnimCoroutine());
    }

    IEnumerator AnimCoroutine()
    {

        messageLabel.text = message;

        // Snaps the label off to the right first so every show slides in from the same side.
        messageTransition.ForceToTarget("HideRight");
        messageTransition.TransitionToTarget("Show");

        // With the default duration of 0.5, the slide-out starts 0.8 s after the slide-in began.
        yield return new WaitForSeconds(0.3f + duration);

        messageTransition.TransitionToTarget("HideLeft");

        // The overlay is hidden as the slide-out starts, and the callback waits a further 0.3 s.
        ScreenManager.HideOverlay("InfoPopup");

        yield return new WaitForSeconds(0.3f);

        if(animCompleteCallback != null)
        {
            animCompleteCallback();
        }
    }
}
