namespace ObjectPersistence
{
    /// <summary>
    /// Index into a team's colour list; 0-8 and 10-17 line up with TeamUI.ColorLookup.
    /// </summary>
    public enum ColorComponent
    {
        PrimaryColour,
        SecondaryColour,
        TertiaryColour,
        ButtonBackground,
        ButtonText,
        ButtonHighlightBackground,
        ButtonHighlightText,
        IconOnHighlight,
        IconOnBlack,
        Background,
        TextOnBackground,
        TextOnGray,
        SkillBar,
        ConfirmButton,
        Divider,
        CommentaryBackground,
        CommentaryText,
        CommentaryMyPlayerText,
        BackgroundTint
    }
}
