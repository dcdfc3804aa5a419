/*
 * Lays out one row of a stat table. Its text properties read and write the text of each column
 * widget. Layout widens the backing and collider to a fraction of screen width and lines up the
 * first four widgets under the matching column headers, so columnHeaders needs at least four
 * entries. FocusCell gives exactly one StatCell the focused look.
 */
using System;
using UnityEngine;
using ObjectPersistence;

public class StatRow : MonoBehaviour
{
	// Constants
	private static readonly float StatRowHeight = 56;
	private static readonly float StatPadding = 2;
	private static readonly int WidgetCount = 5;
	
	// Fields
	[SerializeField] GameObject statWidget;
	[SerializeField] GameObject yearWidget;
	[SerializeField] GameObject yearRankWidget;
	[SerializeField] GameObject careerWidget;
	[SerializeField] GameObject careerRankWidget;
	[SerializeField] StatCell[] statCells;
	[SerializeField] UISprite backing;
	
	PlayerStatType statType;
	/// <summary>
	/// The fraction of screen width the backing covers.
	/// </summary>
	[SerializeField] float backingPercentOfScreen = 0.98f;

	// Functions
	public string StatLabel { get { return statWidget.GetComponent<ButtonWrapper>().Text; } set { statWidget.GetComponent<ButtonWrapper>().Text = value; } }
	public string YearLabel { get { return yearWidget.GetComponent<ButtonWrapper>().Text; } set { yearWidget.GetComponent<ButtonWrapper>().Text = value; } }
	public string YearRankLabel { get { return yearRankWidget.GetComponent<ButtonWrapper>().Text; } set { yearRankWidget.GetComponent<ButtonWrapper>().Text = value; } }
	public string CareerLabel { get { return careerWidget.GetComponent<ButtonWrapper>().Text; } set { careerWidget.GetComponent<ButtonWrapper>().Text = value; } }
	public string CareerRankLabel { get { return careerRankWidget.GetComponent<ButtonWrapper>().Text; } set { careerRankWidget.GetComponent<ButtonWrapper>().Text = value; } }
	public bool BackingEnabled { set { backing.gameObject.SetActive(value); } }
	public PlayerStatType Type { get { return statType; } set { statType = value; } }
	

	public void Layout(ButtonWrapper[] columnHeaders)
	{
		// resize 
		var scale = backing.transform.localScale;
		scale.x = ScreenManager.ScreenDipWidth * backingPercentOfScreen;
		backing.transform.localScale = scale;

		// The collider width follows the backing, so the whole row responds to touches.
		var size = gameObject.GetComponent<BoxCollider>().size;
		size.x = scale.x;
		gameObject.GetComponent<BoxCollider>().size = size;
		
		// reposition first cell to align under HEADER
		var y = backing.transform.localPosition.y;
		// Half the width the backing leaves uncovered; on a 480-wide screen at 0.98 the backing is
		// 470.4 wide, so this is 4.8.
		var adjust = (ScreenManager.ScreenDipWidth - backing.transform.localScale.x) / 2f;
		// The first column is narrowed and shifted inward by that margin; with a 120-wide header
		// at x −180, it becomes 113.2 wide at x −176.2.
		statWidget.GetComponent<ButtonWrapper>().Size = new Vector2(columnHeaders[0].Size.x - adjust - StatPadding, StatRowHeight);
		statWidget.transform.localPosition = new Vector2(columnHeaders[0].transform.localPosition.x + adjust - StatPadding/2, y);

		// The other columns lose 2 units of width for spacing, keep their header's x, share the
		// backing's y and are 56 tall.
		yearWidget.GetComponent<ButtonWrapper>().Size = new Vector2(columnHeaders[1].Size.x - StatPadding, StatRowHeight);
		yearWidget.transform.localPosition = new Vector2(columnHeaders[1].transform.localPosition.x, y);
		
		yearRankWidget.GetComponent<ButtonWrapper>().Size = new Vector2(columnHeaders[2].Size.x - StatPadding, StatRowHeight);
		yearRankWidget.transform.localPosition = new Vector2(columnHeaders[2].transform.localPosition.x, y);
		
		careerWidget.GetComponent<ButtonWrapper>().Size = new Vector2(columnHeaders[3].Size.x - StatPadding, StatRowHeight);
		careerWidget.transform.localPosition = new Vector2(columnHeaders[3].transform.localPosition.x, y);
	}

	public void FocusCell(int index)
	{
		// An index outside the array leaves every cell unfocused.
		for(int i = 0; i < statCells.Length; i++)
		{
			if (i == index)
			{
				statCells[i].Focused = true;
			}
			else
			{
				statCells[i].Focused = false;
			}
		}		
	}
}
