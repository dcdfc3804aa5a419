/// <summary>
/// A catch, fielding or error entry. The batter is the entry's player and the fielder the secondary
/// player, so either being the human marks the play as the human's.
/// </summary>
public class PlayByPlayDataCatch : BasePlayByPlayData<CatchAction>
{
    public PlayByPlayDataCatch(string text, SimTeam team, SimPlayer batter, SimPlayer fielder, CatchAction action) :
        base(PlayByPlayType.Catch, text, team, batter, fielder, action)
    {
    }
}
