/*
 * Switches a table cell between a focused look (highlight shown, base hidden, 7-point
 * ActiveTextColor) and an unfocused look (base shown, 6-point InactiveTextColor) through the
 * write-only Focused property. Row-name cells always end at 5 points in ActiveTextColor.
 */
using UnityEngine;

public class StatCell : MonoBehaviour
{
	// Fields
	static readonly Color32 ActiveTextColor = new Color32(255, 255, 255, 255);
	static readonly Color32 InactiveTextColor = new Color32(134, 173, 232, 255);
	[SerializeField] UILabel m_label;
	[SerializeField] UISprite m_teamColorHighlight;
	[SerializeField] UISprite m_statCellBase;
	[SerializeField] bool m_isRowName;
	
	public bool Focused
	{
		set
		{
			if (value == true)
			{
				m_teamColorHighlight.gameObject.SetActive(true);
				m_statCellBase.gameObject.SetActive(false);
				m_label.pointSize = 7;
				m_label.color = ActiveTextColor;
			}
			else
			{
				m_teamColorHighlight.gameObject.SetActive(false);
				m_statCellBase.gameObject.SetActive(true);
				m_label.pointSize = 6;
				m_label.color = InactiveTextColor;
			}
			if (m_isRowName)
			{
				m_label.pointSize = 5;
				m_label.color = ActiveTextColor;
			}
			
			// Resizes the label after its point size changes.
			m_label.MakePixelPerfect();
		}
	}
}
