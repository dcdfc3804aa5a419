/*
 * Shows a fraction as the slider foreground's width, m_maxWidth times x, so 0.5 gives half the
 * starting width; Start fills the bar and disables the slider.
 */
using UnityEngine;

public class PitchTimerBar : MonoBehaviour {
	public UILabel m_label;
	private UISlider m_slider;
	private float m_maxWidth;

	// Use this for initialization
	void Start () {
		m_slider = GetComponent<UISlider> ();
		m_maxWidth = m_slider.foreground.localScale.x;
		UpdateDisplay (1.0f);
		m_slider.enabled = false;
	}
	
	public void UpdateDisplay(float x){
		m_slider.foreground.localScale = new Vector3 (m_maxWidth * x, m_slider.foreground.localScale.y, m_slider.foreground.localScale.z);
	}
}
