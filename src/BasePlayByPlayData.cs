/// <summary>
/// Holds one play-by-play event: its type, display text, team, primary and secondary player, and an
/// action payload of type T, all set once through the protected constructor.
/// </summary>
public class BasePlayByPlayData<T>
{
    public readonly PlayByPlayType m_type;
    public readonly string m_text;
    public readonly SimTeam m_team;
    public readonly SimPlayer m_player;
    public readonly SimPlayer m_secondaryPlayer;
    public readonly T m_action;

    protected BasePlayByPlayData(PlayByPlayType type, string text, SimTeam team, SimPlayer player, SimPlayer secondaryPlayer, T action)
    {
        m_text = text;
        m_type = type;
        m_team = team;
        m_player = player;
        m_secondaryPlayer = secondaryPlayer;
        m_action = action;
    }
}
