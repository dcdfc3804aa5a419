/*
 * Loops a single-stage demo in which a finger moves through the waypoints, a star chases it and
 * the goal circle shrinks. Play starts DoAnimation by name, and DoAnimation restarts itself after
 * each pass. OnUpdate moves the star every frame and stops the coroutine, also by name, once
 * Complete is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CatchingTutorial : Tutorial
{
    [SerializeField]
    private GameObject star;
    [SerializeField]
    private GameObject goal;
    [SerializeField]
    private UISprite goalCircle;
    private int currentWaypoint = 0;
    [SerializeField]
    private Transform[] waypoints = new Transform[] {};
    private int m_numStages = 1;
    private Vector3 runnerStart = Vector3.zero;
    private static readonly float FingerTime = 1.5f;
    private static readonly float StarSpeed = 60;

    void Awake()
    {
        // Captured once, so each animation pass can reset the star to where it started.
        runnerStart = star.transform.localPosition;
    }

	protected override void Play(int stage)
    {
        m_pageCount.text = string.Format("{0}/{1}", stage, m_numStages);

        if (stage == 1)
        {
            m_topIntructions.text = "Hold to move towards the ball".ToUpper();
            m_bottomInstructions.text = "Tap to Continue".ToUpper();

            StartCoroutine("DoAnimation");
        }       
	}

    protected override int GetNumStages()
    {
        return m_numStages;
    }

    IEnumerator DoAnimation()
    {
        m_arrowFinger.transform.localScale = Vector3.one;

        m_lineAnchor.SetActive(false);
        m_lineAnchor.GetComponent<TrailRenderer>().time =0;

        m_arrowFinger.transform.FindChild("Arrow").gameObject.SetActive(false);
        m_arrowFinger.transform.FindChild("Finger").gameObject.SetActive(true);

        m_arrowFinger.transform.FindChild("Finger").transform.localPosition = Vector3.zero;
        m_arrowFinger.transform.localPosition = waypoints[0].localPosition;

        m_lineAnchor.SetActive(true);
        // The trail time stays at zero for one frame before it is restored, so no streak is drawn
        // from the finger's old spot to waypoint 0.
        yield return null;
        m_lineAnchor.GetComponent<TrailRenderer>().time = m_trailTime;

        star.transform.localPosition = runnerStart;
        goalCircle.transform.localScale = Vector3.one * 64;

        // Shrinks from 64 to 24 over FingerTime per waypoint; with 4 waypoints that is 6 seconds,
        // while the three moves take 4.5.
        iTween.ScaleTo(goalCircle.gameObject, iTween.Hash("scale", Vector3.one * 24, "time", FingerTime * waypoints.Length, "easetype", "linear"));

        // Starts at 1 because the finger already sits on waypoint 0, and each wait equals the
        // tween time, so moves never overlap.
        for (int i = 1; i < waypoints.Length; i++)
        {
            iTween.MoveTo(m_arrowFinger, iTween.Hash("position", waypoints[i].localPosition, "islocal", true, "time", FingerTime, "easetype", "easeinoutquad"));
            currentWaypoint = i;

            yield return new WaitForSeconds(FingerTime);
        }

        yield return new WaitForSeconds(2);

        // Restarted by name so that StopCoroutine("DoAnimation") in OnUpdate can halt the loop.
        StartCoroutine("DoAnimation");
    }

    protected override void OnUpdate()
    {
        Vector3 target = m_arrowFinger.transform.localPosition;
        Vector3 distanceVector = target - star.transform.localPosition;
        // The 5-unit dead zone keeps the star still near the finger; at 60 fps each step is 1
        // unit, too small to jump past the zone.
        if (distanceVector.magnitude >= 5)
        {
            distanceVector.Normalize();
            distanceVector *= StarSpeed;

            star.transform.localPosition += distanceVector * Time.deltaTime;
        }

        if (Complete)
        {
            StopCoroutine("DoAnimation");
        }
    }
}
