/*
 * Wraps a UISlider on the same object, keeps its value clamped to 0 to 1, and animates it with
 * iTween, which calls SetValue by name on each update.
 */
using UnityEngine;

public class SliderBase : MonoBehaviour
{
	private UISlider m_uiSlider;
	
	void Awake()
	{
		m_uiSlider = GetComponent<UISlider>();

		if( m_uiSlider == null )
		{
			Debug.LogError( "Could not find the UISlider Component!" );
			return;
		}

		SetValue( 0.0f );
	}

	public float GetValue()
	{
		return m_uiSlider.sliderValue;
	}

	public void SetValue( float x )
	{
		m_uiSlider.sliderValue = Mathf.Clamp(x, 0.0f, 1.0f);
	}

	public void TweenToValue( float x, float time )
	{
		// The tween starts from the slider's current value, not from the last requested target.
		iTween.ValueTo(gameObject, iTween.Hash("from", m_uiSlider.sliderValue, "to", x, "time", time, "onupdate", "SetValue"));
	}
}
