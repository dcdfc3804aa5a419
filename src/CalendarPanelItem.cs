/*
 * Holds the labels and sprites for one calendar panel entry. Enabling the object calls UpdateInfo,
 * and the private IsHighlighted setter stores the serialized flag before also calling UpdateInfo.
 */
using UnityEngine;

public class CalendarPanelItem : MonoBehaviour
{
	private static readonly string NormalSprite = "calendar_unselected";
	private static readonly string HighlightSprite = "btn_selected";

	[SerializeField]
	private UILabel dateLabel;

	[SerializeField]
	private UILabel homeTeamLabel;

	[SerializeField]
	private UILabel awayTeamLabel;

	[SerializeField]
	private UISprite headerSprite;

	[SerializeField]
	private UISprite frameSprite;

	[SerializeField]
	private bool isHighlighted;

	private bool IsHighlighted
	{
		get
		{
			return isHighlighted;
		}
		set
		{
			isHighlighted = value;
			UpdateInfo();
		}
	}

	private void OnEnable()
	{
		UpdateInfo();
	}

	private void UpdateInfo()
	{
	}
}
