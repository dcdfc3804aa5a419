/*
 * Shows form and energy bars after a match. CacheValues must store the values before
 * DoPostMatchAnimation runs. That method sets the bars to the cached values as fractions of their
 * maxima, then starts a coroutine that slides the panel in, turns on the bars' Automatic mode and
 * slides the panel out to the left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnergyFormPanel : MonoBehaviour
{
	[SerializeField]
	private EnergyFormBar formBar;
	
	[SerializeField]
	private EnergyFormBar energyBar;
	
	private TransitionTargets transition;
	
	private bool isPostMatch;
	
	private bool isVisible;
	
	/// <summary>
	/// These values are static, so values cached before this panel exists still reach it.
	/// </summary>
	private static float cachedForm = 0;
	
	private static float cachedEnergy;
	
	public static void CacheValues(float energy, float form)
	{
		cachedEnergy = energy;
		cachedForm = form;
	}

	private void Awake() {
		transition = GetComponent<TransitionTargets>();
		formBar.Automatic = false;
		energyBar.Automatic = false;
	}

	public void ForceToTarget(string target) {
		transition.ForceToTarget(target);
	}
	
	public void Hide() {
		// Hide only acts once DoPostMatchAnimation has set isVisible. A post-match panel leaves
		// downward; otherwise it leaves upward.
		if(isVisible == false) {
			return;	
		}
		if(isPostMatch) {
			transition.TransitionToTarget("HideDown");
		}
		else {
			transition.TransitionToTarget("HideUp");
		}
	}
	
	public Coroutine DoPostMatchAnimation()
	{
		isVisible = true;
		isPostMatch = true;
		formBar.ForceToValue(cachedForm / ObjectPersistence.Constants.MaxForm);
		energyBar.ForceToValue(cachedEnergy / ObjectPersistence.Constants.MaxEnergy);

		// Example: a MaxEnergy of 100 with 20 cached gives 0.2, which shows the bench indicator
		// only if the threshold is above 0.2.
		if (cachedEnergy / ObjectPersistence.Constants.MaxEnergy < ObjectPersistence.CYVERAGameState.BenchEnergyThreshold)
		{
			energyBar.SetBenchIndicatorActive(true);
		}
		else
		{
			energyBar.SetBenchIndicatorActive(false);
		}

		return StartCoroutine(PostMatchAnimation());
	}

	private IEnumerator PostMatchAnimation()
	{
		transition.TransitionToTarget("Show");
		yield return new WaitForSeconds(.3f);
		formBar.Automatic = true;
		energyBar.Automatic = true;
		yield return new WaitForSeconds(0.8f);
		transition.TransitionToTarget("HideLeft");
	}

}
