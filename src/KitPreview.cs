/*
 * Previews team kits on a player model. OnShow copies the data store's team list, and UpdateKit
 * loads the home or away kit for the team at currentTeamIndex and labels it. The next and previous
 * buttons step the index with wrap-around, and the toggle flips home and away; each then calls
 * UpdateKit.
 */
using UnityEngine;
using System.Collections.Generic;

using ObjectPersistence;
using CYVERA;
using CYVERA.Network;

public class KitPreview : ScreenBase
{
    [SerializeField] UiPlayerModel playerModel;
    [SerializeField] UILabel teamLabel;

    ITeam originalPlayerTeam;

    List<ITeam> teamTierList;
    /// <summary>
    /// Index into teamTierList, kept in range by the next and previous handlers.
    /// </summary>
    int currentTeamIndex;

    bool home = true;

    #region
    protected override void OnShow()
    {
        Background.Show( Background.Opacity.Dark );

        teamTierList = new List<ITeam>( DataManager.Instance.TeamDataStore.GetTeams() );

        UpdateKit();
    }

    protected override void OnHide()
    {
    }

    private void UpdateKit()
    {
        ITeam team = teamTierList[currentTeamIndex];
        playerModel.LoadKitForTeam( teamTierList[currentTeamIndex], home );

        // Placeholders pick arguments by index. The first line shows the upper-cased short name
        // and the id, and the second the tier and home or away, e.g. "Team: ABC (12)" then "AA -
        // home".
        teamLabel.text = string.Format("Team: {0} ({2})\n{1} - {3}", team.ShortName.ToUpper(), team.TeamTier.ToString(), team.Id.ToString(), home ? "home": "away");
    }

    private void OnNextTeamClicked()
    {
        ++currentTeamIndex;
        
        // Stepping past the last team wraps back to the first.
        if ( currentTeamIndex >= teamTierList.Count )
            currentTeamIndex = 0;

        UpdateKit();
    }

    private void OnPrevTeamClicked()
    {
        --currentTeamIndex;

        // Stepping before the first team wraps to the last.
        if ( currentTeamIndex < 0 )
            currentTeamIndex = teamTierList.Count - 1;

        UpdateKit();
    }

    private void OnToggleHomeClicked()
    {
        home = !home;
        UpdateKit();
    }

    private void OnBackClicked()
    {
        ScreenManager.ShowScreen( "GameIntro" );
    }

    #endregion
}
