/*
 * Fills one or more slider bars with the human player's energy or form as a fraction of its
 * maximum. The value is spread across the bars: bar i shows value minus i, clamped to 0..1, so
 * uncapped energy above the maximum spills into the next bar. OnEnable snaps the bars to the
 * current value. While Automatic is on, Update recomputes the value each frame and tweens or snaps
 * to it when it changes. For energy, Update also pulses a colour tween and shows the bench
 * indicator while the first bar is below the bench threshold.
 */
using System;
using UnityEngine;
using ObjectPersistence;


public class EnergyFormBar : MonoBehaviour
{
	// Fields
	[SerializeField] Type type;
	[SerializeField] UISlider[] bars;
	[SerializeField] bool useAnimations;
	[SerializeField] TweenColor tweenColor;
	[SerializeField] GameObject benchIndicatorRoot;
	[SerializeField] GameObject itemStoreShortcut;
	public bool enableShortcut = false;
	bool automatic = true;
	/// <summary>
	/// The last value the bars were set or tweened toward; Update compares against it to detect a
	/// change, and it starts at 1.
	/// </summary>
	float targetValue = 1.0f;

	// Accessors
	public bool Automatic { get { return automatic; } set { automatic = value; } }

	// Unity messages
	void Start()
	{
		if (benchIndicatorRoot != null)
		{
			var anchor = benchIndicatorRoot.GetComponent<UIAnchor>();
			// Puts the indicator at the threshold's fraction across its anchor.
			anchor.relativeOffset.x = ObjectPersistence.CYVERAGameState.BenchEnergyThreshold;
		}
		
		itemStoreShortcut.SetActive(enableShortcut);
	}
	
	void OnEnable()
	{
		if (type == Type.Energy)
		{
			// Uses the uncapped energy, so 1.4 times the maximum fills bar 0 and shows 0.4 on bar
			// 1.
			ForceToValue((float)ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.EnergyUncapped / (float)Constants.MaxEnergy);
		}
		else if (type == Type.Form)
		{
			ForceToValue((float)ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Form / (float)Constants.MaxForm);
		}
	}

	// Functions
	public void SetBenchIndicatorActive(bool doSetActive)
	{
		if (benchIndicatorRoot != null)
		{
			benchIndicatorRoot.SetActive(doSetActive);
		}
	}
	
	void OnShortcutClicked() {
		const int batteryCategory = 0;
		float lowPercentage = 0;
		
		// Figure out percentage automatically
		Tier tier = ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		// Tiers with no case leave lowPercentage at 0, so the battery preset is used only when
		// energy is 0.
		switch (tier)
		{
		case Tier.A_Advanced:
			lowPercentage = Constants.BenchedEnergyPercentage_A;
			break;
			
		case Tier.AA:
			lowPercentage = Constants.BenchedEnergyPercentage_AA;
			break;
			
		case Tier.AAA:
			lowPercentage = Constants.BenchedEnergyPercentage_AAA;
			break;
			
		case Tier.CYVERA:
			lowPercentage = Constants.BenchedEnergyPercentage_CYVERA;
			break;
		}
		
		// Uses capped Energy, while the bar itself shows EnergyUncapped.
		var percentage = (float)ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Energy / (float)ObjectPersistence.Constants.MaxEnergy;
		// At or below the tier's bench level, the item store opens on slot batteryCategory;
		// otherwise it opens with no preset.
		if (percentage <= lowPercentage) 
		{ 
			ScreenManager.ShowScreen("Items", new object[]{ batteryCategory } ); 
		} 
		else 
		{ 
			ScreenManager.ShowScreen("Items");
		}
	}
	
	void Update()
	{
		// With Automatic off, the bars change only through ForceToValue, TweenToValue or SetValue.
		if (!automatic)
		{
			return;
		}
		
		// Stays 1 when no game state exists.
		var newValue = 1.0f;
		if (type == Type.Energy) 
		{
			if (ObjectPersistence.CYVERAGameState.Instance != null)
			{
				newValue = (float)ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.EnergyUncapped / (float)Constants.MaxEnergy;
			}
			
			if (tweenColor != null)
			{
				// Reads bar 0's shown value, so during a tween the pulse follows the animated fill
				// rather than the target.
				if (bars[0].sliderValue < ObjectPersistence.CYVERAGameState.BenchEnergyThreshold)
				{
					tweenColor.enabled = true;
					if (benchIndicatorRoot != null)
					{
						benchIndicatorRoot.SetActive(true);
					}
				}
				else
				{
					tweenColor.enabled = false;
					// Stopping the pulse leaves the sprite on its colour from mid-cycle, so it is
					// reset to the tween's start colour.
					tweenColor.GetComponent<UISprite>().color = tweenColor.from;
					if (benchIndicatorRoot != null)
					{
						benchIndicatorRoot.SetActive(false);
					}
				}
			}
		} 
		else if (ObjectPersistence.CYVERAGameState.Instance != null) 
		{
			newValue = (float)ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Form / (float)Constants.MaxForm;
		}
		
		if (targetValue != newValue)
		{
			if (useAnimations)
			{
				// The tween starts from the previous target rather than from the bars' current
				// display.
				TweenToValue(targetValue, newValue, 0.5f);
			}
			else
			{
				ForceToValue(newValue);
			}
			// Recorded at once so the next frame does not start the same tween again.
			targetValue = newValue;
		}
	}
	
	public void TweenToValue(float fromValue, float toValue, float time)
	{
		// Stops every iTween on this object, so a new tween never runs alongside an earlier one.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", fromValue,
			"to", toValue,
			"time", time,
			"onupdate", "SetValue",
			"onupdatetarget", gameObject,
			"oncomplete", "TweenToValueComplete"
		));
	}
	
	public void SetValue(float x)
	{
		for (int i = 0; i < bars.Length; i++)
		{
			// With x = 1.4 and two bars: bar 0 gets 1 and bar 1 gets 0.4.
			bars[i].sliderValue = Mathf.Clamp01(x - i);
		}
	}
	
	public void ForceToValue(float value)
	{
		for (int i = 0; i < bars.Length; i++)
		{
			bars[i].sliderValue = Mathf.Clamp01(value - i);
		}
		// Recording the target keeps Update from tweening away from a value that was just forced.
		targetValue = value;
	}

	public enum Type
	{
		Energy = 0,
		Form,
	}
}
