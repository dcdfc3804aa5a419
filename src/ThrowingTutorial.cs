/*
 * Runs a one-stage throwing tutorial as a looping demo. A finger sprite presses down at the first
 * waypoint, and the arrow finger is tweened through the other waypoints while the arrow fill
 * changes color. The finger then fades out, and after a pause the demo restarts. Play starts
 * DoAnimation by name, which chains the touch-down, color and fade coroutines. OnUpdate, called
 * each frame by the base class, stretches and turns the arrow fill toward the arrow finger and
 * stops the loop once the tutorial is complete.
 */
using System.Collections;
using UnityEngine;

public class ThrowingTutorial : Tutorial
{
    #region Inspector Properties
    [SerializeField]
    private UISprite arrowFill;
    [SerializeField]
    private UISprite finger;
    private float fingerAlpha;
    private Vector3 fingerScale;
    [SerializeField]
    private Transform[] waypoints = new Transform[0];
	
    #endregion

    #region Private Properties
    private int m_numStages = 1;
    private Color32 arrowDefaultWhite = new Color32(255, 255, 255, 180);
    private static readonly float FingerTime = 1.5F;
    private static Color32 trafficLightGreen = new Color32(0, 153, 17, 255);
    private static Color32 trafficLightYellow = new Color32(255, 223, 0, 255);
    private static Color32 trafficLightRed = new Color32(206, 22, 32, 255);
    

    #endregion

	#region Event Handlers
    protected override void Play(int stage)
    {
        m_pageCount.text = string.Format("{0}/{1}", stage, m_numStages);
        if (stage == 1)
        {
            m_topIntructions.text = "Drag to Aim...Release to Throw".ToUpper();
            m_bottomInstructions.text = "Tap to Continue".ToUpper();
            // Started by name so that StopCoroutine("DoAnimation") in OnUpdate can stop it.
            StartCoroutine("DoAnimation");
            return;
        }
    }

    protected override int GetNumStages()
    {
        return m_numStages;
    }

    protected void OnDisable()
    {
        finger.pivot = UIWidget.Pivot.TopLeft;
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// The lerp factor rises by deltaTime/duration each frame, so a 1.5 s change at 60 fps takes 90
    /// frames, and the last color shown stays just short of end.
    /// </summary>
    private IEnumerator changeColorsInDuration(Color32 begin, Color32 end,float duration)
    {
        float currentDuration = 0.0F;
        while (currentDuration < 1.0F)
        {
            arrowFill.color = Color.Lerp(begin, end, currentDuration);
            currentDuration += Time.deltaTime / duration;
            yield return null;
        }
    }

    /// <summary>
    /// Yellow to red over 1.5 s, back to yellow and to red again over 0.75 s each, then to green
    /// over 1.5 s: 4.5 s in all, finished on exact green.
    /// </summary>
    private IEnumerator ChangeColors()
    {
        arrowFill.color = trafficLightYellow;
        float halfFingerTime = FingerTime / 2.0F;
        float duration = 0.0F;
        yield return StartCoroutine(changeColorsInDuration(trafficLightYellow, trafficLightRed, FingerTime));
        yield return StartCoroutine(changeColorsInDuration(trafficLightRed, trafficLightYellow, halfFingerTime));
        yield return StartCoroutine(changeColorsInDuration(trafficLightYellow, trafficLightRed, halfFingerTime));
        yield return StartCoroutine(changeColorsInDuration(trafficLightRed, trafficLightGreen, FingerTime));
        arrowFill.color = trafficLightGreen;
        yield break;
    }

    /// <summary>
    /// Blows the finger up 20 times, invisible, waits 0.5 s, then each frame shrinks it 5% and adds
    /// 0.025 alpha until its x scale is back to the original: from 20x that takes 59 frames,
    /// leaving alpha past 1, so both are then set exactly.
    /// </summary>
    private IEnumerator doTouchDownAnimation()
    {
        float scaleFactor = 0.05F;
        Vector3 originalScale = finger.transform.localScale;
        finger.alpha = 0.0F;
        finger.transform.localScale = new Vector3(20.0F * originalScale.x, 20.0F * originalScale.y, 1.0F);
        yield return new WaitForSeconds(0.5F);
        while (finger.transform.localScale.x > originalScale.x)
        {
            finger.alpha += 0.025F;
            finger.transform.localScale = new Vector3(finger.transform.localScale.x - (scaleFactor * finger.transform.localScale.x),
                                                      finger.transform.localScale.y - (scaleFactor * finger.transform.localScale.y),
                                                      finger.transform.localScale.z);
            yield return null;
        }
        finger.alpha = 1.0F;
        finger.transform.localScale = fingerScale;
        yield break;
    }

    /// <summary>
    /// Each frame removes 0.025 alpha and grows the finger 5%; from alpha 1 that is 40 frames,
    /// ending near 7 times the start scale (1.05^40 ≈ 7.04).
    /// </summary>
    private IEnumerator FadeArrowFinger()
    {
        float scaleFactor = 0.05F;
        while(finger.alpha > 0.0F)
        {
            finger.alpha -= 0.025F;
            finger.transform.localScale = new Vector3(finger.transform.localScale.x + (scaleFactor * finger.transform.localScale.x),
                                                      finger.transform.localScale.y + (scaleFactor * finger.transform.localScale.y),
                                                      finger.transform.localScale.z);
            yield return null;
        }
        yield break;
    }

    private IEnumerator DoAnimation()
    {
        // The trail is switched off with time 0 so the jump to waypoint 0 leaves no streak; its
        // time comes back from m_trailTime after the touch-down.
        m_arrowFinger.transform.localScale = Vector3.one;
        m_lineAnchor.SetActive(false);
        m_lineAnchor.GetComponent<TrailRenderer>().time = 0.0F;
        m_arrowFinger.transform.FindChild("Arrow").gameObject.SetActive(false);
        m_arrowFinger.transform.localPosition = waypoints[0].localPosition;
        finger.transform.localPosition = Vector3.zero;
        finger.gameObject.SetActive(true);
        finger.pivot = UIWidget.Pivot.Top;
        m_lineAnchor.SetActive(true);
        fingerScale = finger.transform.localScale;
        fingerAlpha = finger.alpha;
        yield return StartCoroutine(doTouchDownAnimation());
        m_lineAnchor.GetComponent<TrailRenderer>().time = m_trailTime;
        StartCoroutine(ChangeColors());
        for (int i = 1; i < waypoints.Length; ++i)
        {
            // The loop waits as long as each move lasts, so moves run one after another; with four
            // waypoints the path takes 4.5 s, as long as ChangeColors, which runs alongside it
            // without being awaited.
            iTween.MoveTo(m_arrowFinger, iTween.Hash("position", waypoints[i].localPosition, "islocal", true, "time", FingerTime, "easetype", "easeinoutquad"));
            yield return new WaitForSeconds(FingerTime);
        }
        finger.transform.localScale = fingerScale;
        finger.alpha = fingerAlpha;
        yield return StartCoroutine(FadeArrowFinger());
        yield return new WaitForSeconds(2.0F);
        finger.transform.localScale = fingerScale;
        finger.alpha = fingerAlpha;
        // Restarted by name rather than looped, so StopCoroutine with the same name still stops
        // it.
        StartCoroutine("DoAnimation");
        yield break;
    }
    #endregion

    #region Update Methods
    protected override void OnUpdate()
    {
        // The fill's local up axis is turned away from the finger: for a finger straight below,
        // the direction is (0,-1), Atan2(1,0) is 90° and the angle is 0. Length is 1.5 times the
        // distance, so 10 units gives a y scale of 15.
        Vector3 dirVector = m_arrowFinger.transform.localPosition - arrowFill.transform.localPosition;
        float angle = Mathf.Atan2(-dirVector.normalized.y, -dirVector.normalized.x) * Mathf.Rad2Deg - 90.0F;
        Vector3 newScale = arrowFill.transform.localScale;
        newScale.y = dirVector.magnitude * 1.5F;
        arrowFill.transform.localScale = newScale;
        arrowFill.transform.localRotation = Quaternion.Euler(0.0F, 0.0F, angle);
        if(Complete)
        {
            StopCoroutine("DoAnimation");
        }
    }
    #endregion
}
