/*
 * Plays a looping demo of tracing a pitch: a finger graphic moves through the serialized waypoints
 * and drags a trail behind it. Play fills in the page counter and, for stage 1, the instructions,
 * then starts the DoAnimation coroutine. The coroutine restarts itself by name after each pass,
 * and OnUpdate stops it by that same name once Complete is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PitchingTutorial : Tutorial
{
	private static readonly float TraceTime = 1.5f;

	[SerializeField] private Transform[] waypoints = new Transform[]{};

	protected override void Play (int stage)
	{
		m_pageCount.text = string.Format ("{0}/{1}", stage, m_numStages);

		if(stage == 1)
		{
			m_topIntructions.text = "Trace to Pitch".ToUpper ();
			m_bottomInstructions.text = "Tap to Continue".ToUpper ();

			StartCoroutine("DoAnimation");
		}
	}

	protected override int GetNumStages()
	{
		return m_numStages;
	}

	private int m_numStages = 1;
	IEnumerator DoAnimation()
	{ 
		m_arrowFinger.transform.localScale = Vector3.one;
		m_lineAnchor.SetActive (false);
		// Zeroing the trail time before jumping to the first waypoint keeps the jump from drawing
		// a streak. The trail is restored one frame later.
		m_lineAnchor.GetComponent<TrailRenderer> ().time = 0;
		m_arrowFinger.transform.FindChild ("Arrow").gameObject.SetActive (false);
		m_arrowFinger.transform.FindChild ("Finger").gameObject.SetActive (true);
		m_arrowFinger.transform.FindChild ("Finger").transform.localPosition = Vector3.zero;
		// Needs at least one waypoint, or this index throws.
		m_arrowFinger.transform.localPosition = waypoints [0].localPosition;
		m_lineAnchor.SetActive (true);
		yield return null;
		m_lineAnchor.GetComponent<TrailRenderer> ().time = m_trailTime;

		for(int i = 1; i < waypoints.Length; i ++)
		{
			// Each segment gets TraceTime / waypoints.Length seconds. With 4 waypoints there are 3
			// segments of 0.375s each, so one pass lasts 1.125s.
			iTween.MoveTo (
				m_arrowFinger,
				iTween.Hash(
				"position", waypoints[i].localPosition, 
				"islocal", true, 
				"time", TraceTime / waypoints.Length,
				"easetype", "linear"));
			yield return new WaitForSeconds (TraceTime / waypoints.Length);
		}
		yield return new WaitForSeconds (2);
		StartCoroutine("DoAnimation");
	}

	protected override void OnUpdate ()
	{
		if (Complete) 
		{
			StopCoroutine ("DoAnimation");
		}
	}
}
