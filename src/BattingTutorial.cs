/*
 * Shows one page of a three-page batting tutorial: Play, given a stage number, updates the page
 * counter and sets that stage's instruction text and finger animation. GetNumStages returns the
 * same count of three.
 */
using UnityEngine;
using System;
using MoreLinq;
using ObjectPersistence;

public class BattingTutorial : Tutorial 
{
	private int m_numStages = 3;

	protected override void Play(int stage)
	{
		// Stage 2 shows "2/3". A stage outside 1 to 3 changes only this counter.
		m_pageCount.text = String.Format("{0}/{1}", stage, m_numStages);
				
		if(stage == 1)
		{
			m_topIntructions.text = "Swipe to Swing".ToUpper();
			m_bottomInstructions.text = "Tap to Continue".ToUpper();
			m_arrowFinger.animation.Play("swing");
		}
		else if(stage == 2)
		{
			m_topIntructions.text = "Left or Right to Aim".ToUpper();
			m_bottomInstructions.text = "Tap To Continue".ToUpper();
			m_arrowFinger.animation.Play("aim");
		}
		else if(stage == 3)
		{
			m_topIntructions.text = "Down for a ground ball".ToUpper (); 
			m_bottomInstructions.text = "Tap To Continue".ToUpper();
			m_arrowFinger.animation.Play("grounder");
		}
	}

	protected override int GetNumStages()
	{
		return m_numStages;
	}
}
