/*
 * Switches the panel between the row list and the simming view. Init rebuilds the rows and
 * restores the list view. SetSimming hides both the list and the empty label. CancelButtonClicked
 * disables the cancel button until the next Init enables it again. Layout resizes the existing
 * rows and repositions the grid without rebuilding them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// The list of the selected day's games under the calendar (one GamesOnDayRow each, fresh rows on
/// every Init). While days are simmed it shows the day being simmed and the cancel button instead.
/// </summary>
public class GamesOnDay : MonoBehaviour
{
	[SerializeField] private GameObject m_rowRoot;
	[SerializeField] private GameObject m_rowPrefab;
	[SerializeField] private UILabel m_noGamesLabel;
	[SerializeField] private GameObject m_simmingRoot;
	[SerializeField] private UILabel m_simmingLabel;
	[SerializeField] private BoxButton m_cancelButton;
	/// <summary>
	/// Handed to each row's Layout, both when rows are created in Init and when Layout is called
	/// later.
	/// </summary>
	[SerializeField] private float m_rowWidthPercent = 0.95f;

	private List<GamesOnDayRow> m_rows = new List<GamesOnDayRow>();

	public BoxButton CancelButton { get { return m_cancelButton; } }

	public void Layout()
	{
		foreach (GamesOnDayRow row in m_rows)
		{
			row.Layout(m_rowWidthPercent);
		}
		m_rowRoot.GetComponent<UIGrid>().Reposition();
	}

	public void Init(List<IBallGame> games)
	{
		foreach (GamesOnDayRow row in m_rows)
		{
			// Destroy only takes effect at the end of the frame, so the old rows are deactivated
			// first to hide them at once.
			row.gameObject.SetActive(false);
			Destroy(row.gameObject);
		}
		m_rows.Clear();

		for (int i = 0; i < games.Count; i++)
		{
			GameObject child = NGUITools.AddChild(m_rowRoot, m_rowPrefab);
			// Zero-padded names such as 00_Game and 07_Game keep name order equal to game order
			// for up to 100 games.
			child.name = string.Format("{0:D2}_Game", i);
			GamesOnDayRow row = child.GetComponent<GamesOnDayRow>();
			row.Init(games[i], i);
			row.Layout(m_rowWidthPercent);
			m_rows.Add(row);
		}
		// Repositioned only after all rows exist, so the grid places them in one pass.
		m_rowRoot.GetComponent<UIGrid>().Reposition();

		NGUITools.SetActive(m_simmingRoot, false);
		NGUITools.SetActive(m_rowRoot, true);
		// The empty label shows only when the day has no games.
		NGUITools.SetActive(m_noGamesLabel.gameObject, games.Count == 0);
		m_cancelButton.SetState(BoxButton.eButtonState.Enabled);
	}

	public void SetSimming(DateTime date)
	{
		NGUITools.SetActive(m_rowRoot, false);
		NGUITools.SetActive(m_noGamesLabel.gameObject, false);
		NGUITools.SetActive(m_simmingRoot, true);
		// For the fourth of July this reads SIMMING JULY 4 followed by the upper-cased suffix from
		// GetNumberSuffix; the month name comes from the current culture.
		m_simmingLabel.text = string.Format("SIMMING {0}{1}", date.ToString("MMMM d").ToUpper(), Utilities.GetNumberSuffix(date.Day).ToUpper());
	}

	public void CancelButtonClicked()
	{
		m_cancelButton.SetState(BoxButton.eButtonState.Disabled);
		m_simmingLabel.text = "CANCELLING...";
	}
}
