/*
 * Defines one event class per play-by-play type. Each class fixes its PlayByPlayType and decides
 * which player fills the primary and secondary slots that PlayByPlay reads. Batter events (hit,
 * home run, strikeout, walk) take the batter from the BatAction; a hit adds the pitcher as
 * secondary player, a wild pitch uses the pitcher and a base run uses the throw's runner.
 * Team-level events carry no player, and several add a count such as outs, runs or the inning.
 * Constructors that take an action read it at once, so a null action throws.
 */
using ObjectPersistence;

public class PlayByPlayDataNewPlay : BasePlayByPlayData<object>
{
    /// <summary>
    /// Carries no text, team or player; it only marks the start of a play, which PlayByPlay uses to
    /// reset its per-play flags.
    /// </summary>
    public PlayByPlayDataNewPlay() : base(PlayByPlayType.NewPlay, string.Empty, null, null, null, null)
    {
    }
}

public class PlayByPlayDataRun : BasePlayByPlayData<ThrowAction>
{
    /// <summary>
    /// The throw's runner becomes the primary player.
    /// </summary>
    public PlayByPlayDataRun(string text, SimTeam team, ThrowAction action) :
        base(PlayByPlayType.BaseRun, text, team, action.Runner, null, action)
    {
    }
}

public class PlayByPlayDataRunAttempt : BasePlayByPlayData<object>
{
    public readonly int m_fromBase;
    public readonly int m_toBase;

    public PlayByPlayDataRunAttempt(string text, SimTeam team, SimPlayer player, int fromBase, int toBase) :
        base(PlayByPlayType.BaseRunAttempt, text, team, player, null, null)
    {
        m_fromBase = fromBase;
        m_toBase = toBase;
    }
}

public class PlayByPlayDataRunAttemptSafeAtHome : BasePlayByPlayData<object>
{
    public PlayByPlayDataRunAttemptSafeAtHome(string text, SimTeam team, SimPlayer player) :
        base(PlayByPlayType.BaseRunAttemptSafeAtHome, text, team, player, null, null)
    {
    }
}

public class PlayByPlayDataRunSafeAtHome : BasePlayByPlayData<object>
{
    public PlayByPlayDataRunSafeAtHome(string text, SimTeam team, SimPlayer player) :
        base(PlayByPlayType.BaseRunSafeAtHome, text, team, player, null, null)
    {
    }
}

public class PlayByPlayDataHomeRun : BasePlayByPlayData<BatAction>
{
    public PlayByPlayDataHomeRun(string text, SimTeam team, BatAction action) :
        base(PlayByPlayType.HomeRun, text, team, action.Batter, null, action)
    {
    }
}

public class PlayByPlayDataRunScored : BasePlayByPlayData<object>
{
    public readonly int m_numRunsScored;

    /// <summary>
    /// With no player, PlayByPlay lists this event by its type alone.
    /// </summary>
    public PlayByPlayDataRunScored(string text, SimTeam team, int numRunsScored) :
        base(PlayByPlayType.RunScored, text, team, null, null, null)
    {
        m_numRunsScored = numRunsScored;
    }
}

public class PlayByPlayDataHit : BasePlayByPlayData<BatAction>
{
    public readonly BallLocation m_ballLocation;

    /// <summary>
    /// Putting the pitcher in the secondary slot lets PlayByPlay tell whether a human pitcher did
    /// more than pitch.
    /// </summary>
    public PlayByPlayDataHit(string text, SimTeam team, BallLocation ballLoc, BatAction action) :
        base(PlayByPlayType.Hit, text, team, action.Batter, action.Pitcher, action)
    {
        m_ballLocation = ballLoc;
    }
}

public class PlayByPlayDataStrikeOut : BasePlayByPlayData<BatAction>
{
    public PlayByPlayDataStrikeOut(string text, SimTeam team, BatAction action) :
        base(PlayByPlayType.StrikeOut, text, team, action.Batter, null, action)
    {
    }
}

public class PlayByPlayDataWalk : BasePlayByPlayData<BatAction>
{
    public PlayByPlayDataWalk(string text, SimTeam team, BatAction action) :
        base(PlayByPlayType.Walk, text, team, action.Batter, null, action)
    {
    }
}

public class PlayByPlayDataWildPitch : BasePlayByPlayData<BatAction>
{
    /// <summary>
    /// The pitcher, not the batter, is the primary player.
    /// </summary>
    public PlayByPlayDataWildPitch(string text, SimTeam team, BatAction action) :
        base(PlayByPlayType.WildPitch, text, team, action.Pitcher, null, action)
    {
    }
}

public class PlayByPlayDataOutCount : BasePlayByPlayData<object>
{
    public readonly int m_outs;

    public PlayByPlayDataOutCount(string text, SimTeam team, int outs) :
        base(PlayByPlayType.OutCount, text, team, null, null, null)
    {
        m_outs = outs;
    }
}

public class PlayByPlayDataSteal : BasePlayByPlayData<object>
{
    public readonly int m_baseNum;

    /// <summary>
    /// The player passed as batter becomes the primary player, and PlayByPlay lists the event
    /// whenever that player's StealingBase is set.
    /// </summary>
    public PlayByPlayDataSteal(string text, SimTeam team, SimPlayer batter, int baseNum) : 
        base(PlayByPlayType.Steal, text, team, batter, null, null)
    {
        m_baseNum = baseNum;
    }
}

public class PlayByPlayDataEndMatch : BasePlayByPlayData<object>
{
    public readonly SimTeam m_homeTeam;
    public readonly SimTeam m_awayTeam;

    /// <summary>
    /// The winning team fills the team slot that PlayByPlay uses for the row color; a null winner
    /// gets the default color.
    /// </summary>
    public PlayByPlayDataEndMatch(string text, SimTeam homeTeam, SimTeam awayTeam, SimTeam winningTeam) :
        base(PlayByPlayType.EndMatch, text, winningTeam, null, null, null)
    {
        m_homeTeam = homeTeam;
        m_awayTeam = awayTeam;
    }
}

public class PlayByPlayDataTeamAtBat : BasePlayByPlayData<object>
{
    public readonly int m_inning;

    public PlayByPlayDataTeamAtBat(string text, SimTeam team, int inning) :
        base(PlayByPlayType.TeamAtBat, text, team, null, null, null)
    {
        m_inning = inning;
    }
}

public class PlayByPlayMultipleOuts : BasePlayByPlayData<object>
{
    public readonly int m_numOuts;
    /// <summary>
    /// PlayByPlay lists this type for every play, regardless of who is involved.
    /// </summary>
    public PlayByPlayMultipleOuts( string text, SimTeam team, int numOuts ) :
        base ( PlayByPlayType.MultipleOuts, text, team, null, null, null )
    {
        m_numOuts = numOuts;
    }
}

public class PlayByPlayDebug : BasePlayByPlayData<object>
{
    /// <summary>
    /// Debug rows have no team, so if they are listed they get the default color.
    /// </summary>
    public PlayByPlayDebug(string text) :
        base(PlayByPlayType.Debug, text, null, null, null, null)
    {
    }
}
