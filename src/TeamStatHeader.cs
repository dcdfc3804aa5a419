/*
 * Header for one division in a standings table. Populate stores the league and division and sets
 * the title. Layout sizes the backings to a share of screen width, places the title at the left
 * and the stats grid at the right, and records both X positions, which TeamStatRow.Layout takes as
 * its column positions. Layout must run before NamePosX and StatsPosX are read.
 */
using System;
using UnityEngine;
using ObjectPersistence;

public class TeamStatHeader : MonoBehaviour {

    [SerializeField]
    private UILabel m_divisionName;
    [SerializeField]
    private UISprite m_backing;
    [SerializeField]
    private UISprite m_backing2;
    [SerializeField]
    private float m_backingPercentOfScreen;
    [SerializeField]
    private GameObject m_container;
    [SerializeField]
    private GameObject m_statsContainer;
	[SerializeField]
	private float m_nameBuffer = 20;
    
	[SerializeField]
	private float m_statsBuffer = 20;

    public eLeague League {
        get { return m_league; }
    }
    public eDivision Division {
        get { return m_division; }
    }
    
    private eLeague m_league;
    private eDivision m_division;

    private float m_namePosX;
    public float NamePosX {
        get { return m_namePosX; }
    }

    private float m_statsPosX;
    public float StatsPosX {
        get { return m_statsPosX; }
    }
    
    public void Layout()
    {
        this.gameObject.transform.localPosition = Vector3.zero;

        Vector3 scale = this.m_backing.transform.localScale;
        // For example, a 400-unit screen width × 0.9 gives a 360-unit backing, and the title then
        // sits at −180 + 20 = −160.
        scale.x = ScreenManager.ScreenDipWidth * m_backingPercentOfScreen;
        this.m_backing.transform.localScale = scale;

        scale = this.m_backing2.transform.localScale;
        scale.x = ScreenManager.ScreenDipWidth * m_backingPercentOfScreen;
        this.m_backing2.transform.localScale = scale;

        Vector3 pos = this.m_divisionName.gameObject.transform.localPosition;
        pos.x = (this.m_backing.gameObject.transform.localScale.x / 2) * -1 + m_nameBuffer;
        this.m_divisionName.gameObject.transform.localPosition = pos;
        this.m_divisionName.MakePixelPerfect();

        Vector3 statPos = this.m_statsContainer.transform.localPosition;
        // Reserves room for all but one grid cell, plus half a cell and m_statsBuffer, from the
        // right edge. With width 360, cellWidth 40, five children and a buffer of 20, this gives
        // 180 − (160 + 20 + 20) = −20.
        statPos.x = (this.m_backing.gameObject.transform.localScale.x / 2) - (this.m_statsContainer.GetComponent<UIGrid>().cellWidth * (this.m_statsContainer.transform.childCount-1) + this.m_statsContainer.GetComponent<UIGrid>().cellWidth / 2f + m_statsBuffer);
        // Rounded to a whole unit.
        statPos.x = (Mathf.Round(statPos.x));
        this.m_statsContainer.transform.localPosition = statPos;

        // The title's wrap width runs from its left start to 5 units before the first stat cell.
        // With the numbers above: |−180 − (−20 − 20 − 5) + 20| = 115, which is the span from −160
        // to −45.
        int lineWidth = (int)Mathf.Abs((m_backing.gameObject.transform.localScale.x / -2) - (m_statsContainer.transform.localPosition.x - m_statsContainer.GetComponent<UIGrid>().cellWidth/2f - 5) + m_nameBuffer);
        this.m_divisionName.lineWidth = lineWidth;

        this.m_namePosX = pos.x;
        this.m_statsPosX = statPos.x;
    }
    public void Populate(ITeam team)
    {
        this.m_league = team.LeagueEnum;
        this.m_division = team.DivisionEnum;

        // League and division are joined, then the whole text is uppercased, e.g. "AMERICAN LEAGUE
        // EAST".
        this.m_divisionName.text = team.League + " League " + team.Division;
        this.m_divisionName.text = this.m_divisionName.text.ToUpper();
    }
}
