/*
 * Decides which simulated play events become rows in a scrolling play-by-play list, then builds
 * those rows. ProcessPlayData keeps per-play flags across calls: a NewPlay event rolls a 20%
 * chance of commentary and clears the human-involvement flags. Later events of the same play set
 * those flags when the human player is the primary or secondary player. Team-level events and
 * events whose player is stealing a base are always listed; events involving the human are listed
 * for key types, or through the commentary roll for the rest. Reset clears all rows and restores
 * the panel position and the clip center.
 */
using UnityEngine;
using ObjectPersistence;

public class PlayByPlay : MonoBehaviour {
    [SerializeField]
    GameObject m_playByPlayItemPrefab;
    [SerializeField]
    GameObject m_playByPlayPanel;
    [SerializeField]
    GameObject m_scrollbarBacking;
    [SerializeField]
    GameObject m_background;
    [SerializeField]
    BoxCollider m_draggableOverlay;
    [SerializeField]
    Transform m_anchorTop;
    [SerializeField]
    Transform m_anchorBottom;

    [SerializeField]
    float m_defaultPanelPosY = 12.0f;
    /// <summary>
    /// Backing color for rows that have no team.
    /// </summary>
    Color m_defaultItemBackingColor = new Color(0,1,0);
    /// <summary>
    /// Replaced with the computed center by UpdateClippingRegion; Reset then restores that value.
    /// </summary>
    float m_defaultPanelClipCenterY = -51.0f;
    MatchScreen m_matchScreen = null;
    int m_listPosDefaultOffsetY = 235;
    /// <summary>
    /// Set in Start so that the clipping is computed once, in the first LateUpdate.
    /// </summary>
    bool m_updateClipping = false;
    [SerializeField]
    bool m_preventAdditions = false;
    /// <summary>
    /// Per-play flags that persist between ProcessPlayData calls and are reset by each NewPlay
    /// event.
    /// </summary>
    bool m_allowCommentary = false;
    bool m_humanInPlay = false;
    bool m_humanDidSomethingOtherThanPitch = false;
    /// <summary>
    /// Probability that a play allows commentary rows, compared with UnityEngine.Random.value.
    /// </summary>
    private static readonly float ChanceOfCommentary = 0.2f;

    public MatchScreen MatchScreen
    {
        set
        {
            m_matchScreen = value;
        }
    }

    void Start()
    {
        m_updateClipping = true;
    }

    void LateUpdate()
    {
        if( m_updateClipping )
        {
            m_updateClipping = false;
            UpdateClippingRegion();
            m_playByPlayPanel.GetComponent<PlayByPlayItemLimiter>().UpdateLastItemFocusing();
        }
    }

    public void ProcessPlayData<T>(BasePlayByPlayData<T> playByPlayData)
    {
        if( m_preventAdditions )
        {
            return;
        }
        // A play that included the defense mini-game counts as the human doing more than pitching
        // and enables commentary. This check runs before the NewPlay reset, so a NewPlay event
        // still clears these flags.
        if ((m_matchScreen.MatchSimulation.Match.DidPlayDefenseMiniGameLastPlay) ||
			(m_matchScreen.MatchSimulation.Match.DidPlayDefenseMiniGameLastPlay))
        {
            m_humanInPlay = true;
			m_humanDidSomethingOtherThanPitch = true;
            m_allowCommentary = true;
        }
        if( playByPlayData.m_type == PlayByPlayType.NewPlay )
        {
            // E.g. a roll of 0.15 allows commentary for the whole play, while 0.35 does not.
            float chanceForAdding = UnityEngine.Random.value;
            m_allowCommentary = ( chanceForAdding <= PlayByPlay.ChanceOfCommentary );
            m_humanInPlay = false;
            m_humanDidSomethingOtherThanPitch = false;
        }
        if( (playByPlayData.m_player != null && playByPlayData.m_player.IPlayer == CYVERAGameState.Instance.HumanPlayer) ||
            (playByPlayData.m_secondaryPlayer != null && playByPlayData.m_secondaryPlayer.IPlayer == CYVERAGameState.Instance.HumanPlayer) )
        {
            m_humanInPlay = true;
			// A hit counts as the human doing more than pitching only when the secondary player,
			// the pitcher in hit events, is someone else.
			if( playByPlayData.m_type == PlayByPlayType.Hit && playByPlayData.m_secondaryPlayer.IPlayer != CYVERAGameState.Instance.HumanPlayer ) {
				m_humanDidSomethingOtherThanPitch = true;
			}
        }

        bool add = false;
        if( m_humanInPlay )
        {
            // A human pitcher gets commentary rows only after doing something besides pitching;
            // any other role gets them whenever the play's roll succeeded.
            if( ( CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher && m_humanDidSomethingOtherThanPitch ) ||
                CYVERAGameState.Instance.HumanPlayer.Role != PlayerRole.Pitcher )
            {
                add = m_allowCommentary;
            }
        }

        // These types are listed for every play that involves the human, regardless of the roll.
        if( m_humanInPlay )
        {
            switch(playByPlayData.m_type)
            {
                case PlayByPlayType.BaseRun:
                case PlayByPlayType.BaseRunAttempt:
                case PlayByPlayType.BaseRunAttemptSafeAtHome:
                case PlayByPlayType.BaseRunSafeAtHome:
                case PlayByPlayType.Hit:
                case PlayByPlayType.StrikeOut:
                case PlayByPlayType.Walk:
                case PlayByPlayType.Catch:
                    add = true;
                    break;
            }
        }
        if( playByPlayData.m_player != null && playByPlayData.m_player.StealingBase )
        {
            add = true;
        }

        // Team-level events are listed for every play.
        if(( playByPlayData.m_type == PlayByPlayType.TeamAtBat ||
             playByPlayData.m_type == PlayByPlayType.RunScored ||
             playByPlayData.m_type == PlayByPlayType.EndMatch ||
             playByPlayData.m_type == PlayByPlayType.HomeRun ||
             playByPlayData.m_type == PlayByPlayType.Error ||
             playByPlayData.m_type == PlayByPlayType.MultipleOuts))
        {
            add = true;
        }

        if( !add )
        {
            return;
        }
        // Adds the row under the panel, colors it by its team's side or with the default color,
        // and marks it when its primary player is the human.
        GameObject playerByPlayItem = NGUITools.AddChild(m_playByPlayPanel, m_playByPlayItemPrefab);
        PlayByPlayItem playByPlayItem = playerByPlayItem.GetComponent<PlayByPlayItem>();
        playByPlayItem.SetText(playByPlayData.m_text);
        if( playByPlayData.m_team == null )
        {
            playByPlayItem.SetColor( m_defaultItemBackingColor );
        }
        else
        {
            playByPlayItem.SetColorByTeam( playByPlayData.m_team.Side, playByPlayData.m_team.ITeam, m_matchScreen );
        }
        if( playByPlayData.m_player != null )
        {
            playByPlayItem.IsUser( playByPlayData.m_player.IPlayer == CYVERAGameState.Instance.HumanPlayer );
        }
        // The grid is repositioned before the limiter is notified, and the row's BeginTransitionIn
        // is handed over as the callback for when the panel is in position.
        m_playByPlayPanel.GetComponent<UIGrid>().Reposition();
        m_playByPlayPanel.GetComponent<PlayByPlayItemLimiter>().OnPanelInPosition = playByPlayItem.BeginTransitionIn;
        m_playByPlayPanel.GetComponent<PlayByPlayItemLimiter>().ItemAdded();
    }

    public void EnableScrollOnDrag( bool enable )
    {
        // Turns dragging, the scrollbar's parent object and all of its box colliders on or off
        // together.
        m_playByPlayPanel.GetComponent<UIDraggablePanel>().enabled = enable;
        m_scrollbarBacking.transform.parent.gameObject.SetActive( enable );
        BoxCollider[] scrollbarColliders = m_scrollbarBacking.transform.parent.GetComponentsInChildren<BoxCollider>();
        foreach( BoxCollider scrollbarCollider in scrollbarColliders)
        {
            scrollbarCollider.enabled = enable;
        }
    }

    public void Reset( MatchScreen matchScreen )
    {
        m_matchScreen = matchScreen;
        // The limiter's callback is reset before the rows are destroyed; rows are removed from the
        // last child down so the indices stay valid as children go away.
        m_playByPlayPanel.GetComponent<PlayByPlayItemLimiter>().ResetCallback();
        for( int i=m_playByPlayPanel.transform.childCount-1; i>=0; i-- )
        {
            NGUITools.Destroy(m_playByPlayPanel.transform.GetChild(i).gameObject);
        }
        Vector3 panelPos = m_playByPlayPanel.transform.localPosition;
        panelPos.y = m_defaultPanelPosY;
        m_playByPlayPanel.transform.localPosition = panelPos;
        Vector4 clipRegion = m_playByPlayPanel.GetComponent<UIPanel>().clipRange;
        clipRegion.y = m_defaultPanelClipCenterY;
        m_playByPlayPanel.GetComponent<UIPanel>().clipRange = clipRegion;
    }

    public void OnUIResized()
    {
    }

    void UpdateClippingRegion()
    {
        // Size is the anchor gap minus 42, e.g. top at 200 and bottom at -100 gives 258. That size
        // sets the clip, background and collider heights, and the scrollbar is 10 shorter.
        float size = Mathf.Abs(m_anchorTop.localPosition.y - m_anchorBottom.localPosition.y - 42.0f);
        UIPanel panel = m_playByPlayPanel.GetComponent<UIPanel>();
        Vector3 playByPlayPanelParentPos = m_playByPlayPanel.transform.parent.localPosition;
        // The parent sits 19 below the top anchor.
        playByPlayPanelParentPos.y = m_anchorTop.localPosition.y - 19.0f;
        m_playByPlayPanel.transform.parent.localPosition = playByPlayPanelParentPos;
        Vector4 clipRegion = panel.clipRange;
        clipRegion.w = size;
        // The clip center sits half the size down, raised by half the panel's own y; with size 258
        // and panel y 12 it is -(129 - 6) = -123.
        clipRegion.y = -(clipRegion.w / 2.0f - m_playByPlayPanel.transform.localPosition.y / 2.0f);
        panel.clipRange = clipRegion;
        // Stored so that Reset restores this center instead of the initial -51.
        m_defaultPanelClipCenterY = clipRegion.y;
        Vector3 scale = m_background.transform.localScale;
        scale.y = size;
        m_background.transform.localScale = scale;
        Vector3 backgroundPos = m_background.transform.localPosition;
        // The background is centered between the anchors with the same 42 offset, e.g. (200 - 100
        // + 42) / 2 = 71.
        backgroundPos.y = (m_anchorTop.transform.localPosition.y + m_anchorBottom.transform.localPosition.y + 42.0f ) / 2.0f;
        m_background.transform.localPosition = backgroundPos;
        Vector3 scrollbarScale = m_scrollbarBacking.transform.localScale;
        scrollbarScale.y = size - 10.0f;
        m_scrollbarBacking.transform.localScale = scrollbarScale;
        m_draggableOverlay.size = new Vector3( ScreenManager.ScreenDipWidth, clipRegion.w, 1.0f );
    }

    public void FinishAllTweens()
    {
        // Forces every row currently under the panel to finish its tween.
        PlayByPlayItem[] playByPlayItems = m_playByPlayPanel.GetComponentsInChildren<PlayByPlayItem>();
        foreach (PlayByPlayItem playByPlayItem in playByPlayItems)
        {
            playByPlayItem.FinishTween();
        }
    }
}
