using System;
using UnityEngine;
using SmartFoxClientAPI.Data;
using ObjectPersistence;

/// <summary>
/// Represents a single data item to be shown on the match player stats card
/// </summary>
public class MatchStatsDataItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_label;
    [SerializeField]
    UILabel m_data;

    /// <summary>
    /// Assigns a stat type and player to this data item and shows the stat.
    /// </summary>
    /// <param name="statType">The stat to show.</param>
    /// <param name="abbr">The label text for the stat.</param>
    /// <param name="player">The player whose last match record has the stat value.</param>
    public void Set(PlayerStatType statType, String abbr, IPlayer player)
    {
        this.Type = statType;
        m_player = player;
        m_label.text = abbr;
        UpdateStat();
    }

    /// <summary>
    /// Reads the value again, so it must be called after Set has stored a player.
    /// </summary>
    public void UpdateStat()
    {
        m_data.text = m_player.LastMatchRecord.GetStat(Type).DisplayValue;
    }

    public PlayerStatType Type = PlayerStatType.Average;
    private IPlayer m_player;
}
