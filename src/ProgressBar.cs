/*
 * Drives an NGUI slider and recolors its fill sprite by level: the high color at 0.9 and above, a
 * blend from high to medium and then from medium to low, and the low color below 0.1. TweenToValue
 * animates the level through iTween, which calls SetValue by name on each update.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	public UISlider m_uiSlider;
	public UISlicedSprite m_fillSprite;

	public Color32 m_highColor 		= new Color32((byte)0,(byte)153,(byte)17,(byte)255);
	public Color32 m_mediumColor 	= new Color32((byte)255,(byte)223,(byte)0,(byte)255);
	public Color32 m_lowColor 		= new Color32((byte)206,(byte)22,(byte)32,(byte)255);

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
		// The slider gets the clamped value, but the color bands test the raw x. So x = 1.5 shows
		// a full bar in the high color, and x = -1 gets the low color.
		m_uiSlider.sliderValue = Mathf.Clamp(x, 0.0f, 1.0f);

		Color newBarColor = Color.white;

		if (x >= 0.9f)
		{
			newBarColor = m_highColor;
		}
		else if (x < 0.9f && x >= 0.7f)
		{
			// Color.Lerp clamps its factor, so whatever Utilities.Remap returns across the 0.9 to
			// 0.7 band, the result stays between the two colors.
			newBarColor = Color.Lerp(m_highColor, m_mediumColor, Utilities.Remap(x,0.9f,0.7f,0,1));
		}
		else if (x < 0.7f && x >= 0.1f)
		{
			newBarColor = Color.Lerp(m_mediumColor, m_lowColor, Utilities.Remap(x,0.7f,0.1f,0,1));
		}
		else
		{
			newBarColor = m_lowColor;
		}

		m_fillSprite.color = newBarColor;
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

		// The completion message goes to onCompleteTargetOverride. By default that is this object,
		// whose empty TweenToValueComplete receives it.
		iTween.ValueTo(gameObject, iTween.Hash("from", m_uiSlider.sliderValue, "to", x, "time", time, "onupdate", "SetValue", "oncomplete", "TweenToValueComplete", "onCompleteTarget", onCompleteTargetOverride));
	}

}
