/*
 * Resolves named UI color roles to colors. Six fixed roles come from static fields; the rest come
 * from the team color store, mapped onto its color components. GetColor follows the human player's
 * team, GetColorForTeam uses a given team, and both fall back to magenta when no team is
 * available. GetDebugColor serves fixed placeholder colors instead, and UpdateUI makes every team
 * color widget and icon button in the scene refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TeamUI {
	/// <summary>
	/// Order matters: GetColor turns these values into color component numbers, so inserting or
	/// moving a member shifts the mapping for every member after it.
	/// </summary>
	public enum ColorLookup {
		TeamPrimary,
		TeamSecondary,
		TeamTertiary,

		ButtonBackground,
		ButtonText,

		ButtonHighlightBackground,
		ButtonHighlightText,

		IconOnHighlight,
		IconOnBlack,

		TextOnBackground,
		TextOnGray,

		SkillBar,
		ConfirmButton,

		Divider,

		CommentaryBackground,
		CommentaryText,
		CommentaryMyPlayerText,
		HighlightText,
		NormalText,

		Clear,
		ButtonDisableBackground,
		ButtonDisableText,
		StatsCellBackground,
		BackgroundTint,
	}

	/// <summary>
	/// Covers every lookup except BackgroundTint; GetDebugColor reads it by indexer, which throws
	/// KeyNotFoundException for a missing key.
	/// </summary>
	private static readonly Dictionary<ColorLookup, Color> DebugColorMap = new Dictionary<ColorLookup, Color> { 
		{ColorLookup.TeamPrimary, new Color(0.83f, 0.63f, 0.69f, 1f)},
		{ColorLookup.TeamSecondary, new Color(0.63f, 0.76f, 0.84f, 1f)},
		{ColorLookup.TeamTertiary, new Color(0.78f, 0.84f, 0.63f, 1f)},

		{ColorLookup.ButtonBackground, new Color(255f / 255f, 0f / 255f, 00f / 255f, 1f)},
		{ColorLookup.ButtonText, new Color(1f, 0.5f, 0f, 1f)},

		{ColorLookup.ButtonHighlightBackground, new Color(0.81f, 0.58f, 0.58f, 1f)},
		{ColorLookup.ButtonHighlightText, new Color(0.76f, 0.36f, 0.36f, 1f)},

		{ColorLookup.IconOnHighlight, new Color(0.5f, 0.5f, 0f, 1f)},
		{ColorLookup.IconOnBlack, new Color(255f / 255f, 255f / 255f, 00f / 255f, 1f)},

		{ColorLookup.TextOnBackground, new Color(0f / 255f, 0f / 255f, 255f / 255f, 1f)},
		{ColorLookup.TextOnGray, new Color(0.93f, 0.73f, 0.49f, 1f)},
			
		{ColorLookup.SkillBar, new Color(0.4f, 0.7f, 0.7f, 1f)},
		{ColorLookup.ConfirmButton, new Color(0f / 255f, 255f / 255f, 0f / 255f, 1f)},
		
		{ColorLookup.Divider, new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f)},

		{ColorLookup.CommentaryBackground, new Color(0.83f, 0.63f, 0.69f, 1f)},
		{ColorLookup.CommentaryText, new Color(0.5f, 0f, 0f, 1f)},
		{ColorLookup.CommentaryMyPlayerText, new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f)},
		{ColorLookup.HighlightText, new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f)},
		{ColorLookup.NormalText, new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.8f)},

		{ColorLookup.Clear, new Color(255f / 255f, 255f / 255f, 255f / 255f, 0f)},

		{ColorLookup.ButtonDisableBackground, new Color(0.67f, 0.67f, 0.67f, 1f)},
		{ColorLookup.ButtonDisableText, new Color(0.21f, 0.21f, 0.22f, 1f)},

		{ColorLookup.StatsCellBackground, new Color(0.37f, 0.4f, 0.48f, 1f)},
	};

	/// <summary>
	/// These six fields are what GetColor and GetColorForTeam return for their roles, so they are
	/// the live values; being public and writable, a change here changes those results everywhere.
	/// </summary>
	public static Color HighlightText = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);
	public static Color NormalText = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.8f);
	public static Color Clear = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0f);
	public static Color ButtonDisableBackground = new Color(0.67f, 0.67f, 0.67f, 1f);
	public static Color ButtonDisableText = new Color(0.21f, 0.21f, 0.22f, 1f);
	public static Color StatsCellBackground = new Color(0.37f, 0.4f, 0.48f, 1f);

	/// <summary>
	/// Found on the first store lookup and kept for later calls by both color methods.
	/// </summary>
	private static DataManager dataManager = null;

	public static Color GetColor(ColorLookup lookup)
	{
		// These roles never depend on a team, so they return before the game state is checked.
		switch (lookup) {
		case ColorLookup.HighlightText:
			return HighlightText;
		case ColorLookup.NormalText:
			return NormalText;
		case ColorLookup.Clear:
			return Clear;
		case ColorLookup.ButtonDisableBackground:
			return ButtonDisableBackground;
		case ColorLookup.ButtonDisableText:
			return ButtonDisableText;
		case ColorLookup.StatsCellBackground:
			return StatsCellBackground;
		}

		// Without game state or a human player there is no team to look up, so magenta is
		// returned.
		if (ObjectPersistence.CYVERAGameState.Instance == null ||
				ObjectPersistence.CYVERAGameState.Instance.HumanPlayer == null) {
			return Color.magenta;
		}
		else {
			//cast to internal color component
			ObjectPersistence.ColorComponent component = ObjectPersistence.ColorComponent.PrimaryColour;
			// BackgroundTint is matched by name. Roles from TextOnBackground on are shifted up by
			// one, so TextOnBackground (9) becomes component 10. Earlier roles keep their number,
			// so ButtonText (4) stays 4.
			if (lookup == ColorLookup.BackgroundTint) {
				component = ObjectPersistence.ColorComponent.BackgroundTint;
			}
			else if ((int)lookup >= (int)ColorLookup.TextOnBackground) {
				component = (ObjectPersistence.ColorComponent)((int)lookup + 1);
			}
			else {
				component = (ObjectPersistence.ColorComponent)lookup;
			}

			if (dataManager == null) {
				dataManager = (DataManager)GameObject.FindObjectOfType(typeof(DataManager));
			}

			return dataManager.ColourStore.GetUnityColor(ObjectPersistence.CYVERAGameState.Instance.HumanPlayer.Team, component);
		}
	}

	public static Color GetColorForTeam(ColorLookup lookup, ObjectPersistence.ITeam team)
	{
		switch (lookup) {
		case ColorLookup.HighlightText:
			return HighlightText;
		case ColorLookup.NormalText:
			return NormalText;
		case ColorLookup.Clear:
			return Clear;
		case ColorLookup.ButtonDisableBackground:
			return ButtonDisableBackground;
		case ColorLookup.ButtonDisableText:
			return ButtonDisableText;
		case ColorLookup.StatsCellBackground:
			return StatsCellBackground;
		}

		// Same mapping as GetColor, but against the given team rather than the human player's.
		if (team == null) {
			return Color.magenta;
		}
		else {
			//cast to internal color component
			ObjectPersistence.ColorComponent component = ObjectPersistence.ColorComponent.PrimaryColour;
			if (lookup == ColorLookup.BackgroundTint) {
				component = ObjectPersistence.ColorComponent.BackgroundTint;
			}
			else if ((int)lookup >= (int)ColorLookup.TextOnBackground) {
				component = (ObjectPersistence.ColorComponent)((int)lookup + 1);
			}
			else {
				component = (ObjectPersistence.ColorComponent)lookup;
			}

			if (dataManager == null) {
				dataManager = (DataManager)GameObject.FindObjectOfType(typeof(DataManager));
			}

			return dataManager.ColourStore.GetUnityColor(team, component);
		}
	}

	public static Color GetDebugColor(ColorLookup lookup)
	{
		return DebugColorMap[lookup];
	}

	public static void UpdateUI()
	{
		// Searches the whole scene for both component types on every call and refreshes each one
		// found.
		TeamColorWidget[] widgets = (TeamColorWidget[])GameObject.FindObjectsOfType(typeof(TeamColorWidget));
		foreach (var widget in widgets) {
			widget.UpdateWidget();
		}

		IconButton[] iconButtons = (IconButton[])GameObject.FindObjectsOfType(typeof(IconButton));
		foreach (var button in iconButtons) {
			button.UpdateTeamColor();
		}
	}
}
