/*
 * Slider-backed status bar with an optional text label, with values clamped to 0 to 1.
 * TweenToValue animates through iTween, calling SetValue by name, and sends the completion message
 * to a chosen object or, by default, to this one's empty handler.
 */
using UnityEngine;

public class StatusBarBase : MonoBehaviour
{
	public UISlider 	m_uiSlider;
	public UILabel		m_uiLabel;

	void Awake()
	{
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

	void TweenToValueComplete()
	{

	}

	public void TweenToValue( float x, float time, GameObject onCompleteTargetOverride = null )
	{
		if( onCompleteTargetOverride == null )
		{
			onCompleteTargetOverride = gameObject;
		}

		iTween.ValueTo(gameObject, iTween.Hash("from", m_uiSlider.sliderValue, "to", x, "time", time, "onupdate", "SetValue", "oncomplete", "TweenToValueComplete", "onCompleteTarget", onCompleteTargetOverride));
	}

	public void SetText( string text )
	{
		// The label is optional; without one the text is dropped.
		if( m_uiLabel )
		{
			m_uiLabel.text = text;
		}
	}

}
