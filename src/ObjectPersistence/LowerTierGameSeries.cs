/*
 * Models one best-of series between two teams in a lower tier and saves it to XML or loads it
 * back. A series is built in one of three ways: from a saved element, from two teams and a start
 * date (which schedules the games at once), or without teams, with the teams and games filled in
 * later through Initialize. Scheduling numbers the games, gives each one a date, and calls Advance
 * on a working date between games, following a fixed home-and-away pattern. Winner and IsFinished
 * count the decided games for each team against winsNeeded. ToElement writes the same attribute
 * and child layout that the XML constructor reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System;
using Object = System.Object;
using UnityEngine;

namespace ObjectPersistence {
public class LowerTierGameSeries
{
    /// <summary>
    /// Number of game wins that decides the series. It also sets how many games get scheduled: 1
    /// gives one game, 3 gives five and 4 gives seven, while any other value schedules no games.
    /// </summary>
    public int winsNeeded;
    public LowerTierStage Stage;
    public LowerTierSeriesType Series;
    /// <summary>
    /// Holds the series games in schedule order. The capacity of 7 matches the longest schedule.
    /// </summary>
    private List<IBallGame> _games;
    public ITeam topTeam;
    public ITeam bottomTeam;

    /// <summary>
    /// Reads winsNeeded, type and stage from attributes; type and stage are enum names matched
    /// case-insensitively. If any of these attributes is missing, Attribute returns null and
    /// reading Value throws. Teams and games are optional, and team ids are resolved through store.
    /// Saved games are loaded as stored, not regenerated, so their scores and statuses carry over.
    /// </summary>
    public LowerTierGameSeries(XElement element, TeamStore store)
    {
        winsNeeded = attributeAsInt(element, "winsNeeded");
        Series = attributeAsSeriesType(element, "type");
        Stage = attributeAsStage(element, "stage");
        // The list is created before the Games check, so a series saved with no games still gets
        // an empty list rather than null, and Winner and WinsForTeam can iterate it.
        _games = new List<IBallGame>(7);
        if (element.Element("TopTeam") != null)
        {
            int topTeamId = childElementToInt(element, "TopTeam");
            topTeam = store.GetTeamById(topTeamId);
        }
        if (element.Element("BottomTeam") != null)
        {
            int bottomTeamId = childElementToInt(element, "BottomTeam");
            bottomTeam = store.GetTeamById(bottomTeamId);
        }
        if (element.Element("Games") != null)
        {
            xmlToGames(element.Element("Games"), store);
        }
    }

    /// <summary>
    /// Stores both teams and schedules every game of the series at once, even games that may never
    /// be needed.
    /// </summary>
    public LowerTierGameSeries(ITeam topTeam, ITeam bottomTeam, LowerTierStage stage,
                               LowerTierSeriesType series, int winsNeeded, BallGameDate date)
    {
        this.topTeam = topTeam;
        this.bottomTeam = bottomTeam;
        Stage = stage;
        Series = series;
        this.winsNeeded = winsNeeded;
        _games = new List<IBallGame>(7);
        // Advance is called only on this working date, never on date itself. Each game gets a new
        // BallGameDate built from the working date's current value.
        BallGameDate currdate = new BallGameDate(date);

        // alloc games for series
        switch (winsNeeded)
        {
            // Single game, hosted by the top team (the third BallGame argument is the home team,
            // as elementToGame shows).
            case 1:
                _games.Add(new BallGame(1, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                break;
            // Five games in a 2-2-1 pattern: the top team hosts games 1, 2 and 5, and the bottom
            // team hosts games 3 and 4.
            case 3:
                _games.Add(new BallGame(1, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(2, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(3, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(4, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(5, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                break;
            // Seven games in a 2-3-2 pattern: the top team hosts games 1, 2, 6 and 7, and the
            // bottom team hosts games 3, 4 and 5.
            case 4:
                _games.Add(new BallGame(1, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(2, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(3, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(4, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(5, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(6, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(7, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                break;
        }
    }

    /// <summary>
    /// Creates a slot whose teams are not known yet, with no games. Winner returns null until
    /// Initialize supplies both teams.
    /// </summary>
    public LowerTierGameSeries(LowerTierStage stage, LowerTierSeriesType series, int winsNeeded) 
    {
        topTeam = null;
        bottomTeam = null;
        Stage = stage;
        Series = series;
        this.winsNeeded = winsNeeded;
        _games = new List<IBallGame>(7);
    }

    public int WinsNeeded { get { return winsNeeded; } }

    /// <summary>
    /// Convert.ToInt32 throws FormatException on text that is not an integer.
    /// </summary>
    public static int attributeAsInt(XElement element, string attributeName)
    {
        return Convert.ToInt32(element.Attribute(attributeName).Value);
    }

    /// <summary>
    /// Matches the name case-insensitively; an unknown name makes Enum.Parse throw
    /// ArgumentException.
    /// </summary>
    private static LowerTierSeriesType attributeAsSeriesType(XElement element, string attributeName)
    {
        return (LowerTierSeriesType) Enum.Parse(typeof(LowerTierSeriesType), element.Attribute(attributeName).Value, true);
    }

    private static LowerTierStage attributeAsStage(XElement element, string attributeName)
    {
        return (LowerTierStage) Enum.Parse(typeof(LowerTierStage), element.Attribute(attributeName).Value, true);
    }

    private static int childElementToInt(XElement element, string childName)
    {
        return Convert.ToInt32(element.Element(childName).Value);
    }

    /// <summary>
    /// Sets the teams and rebuilds the whole schedule from date, using the same pattern as the
    /// scheduling constructor. Any earlier games, including their scores, are discarded.
    /// </summary>
    public void Initialize(ITeam topTeam, ITeam bottomTeam, BallGameDate date)
    {
        this.bottomTeam = bottomTeam;
        this.topTeam = topTeam;
        if (_games != null) _games.Clear();
        _games = new List<IBallGame>(7);
        BallGameDate currdate = new BallGameDate(date);

        // alloc games for series
        switch (winsNeeded)
        {
            case 1:
                _games.Add(new BallGame(1, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                break;
            case 3:
                _games.Add(new BallGame(1, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(2, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(3, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(4, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(5, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                break;
            case 4:
                _games.Add(new BallGame(1, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(2, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(3, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(4, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(5, new BallGameDate(currdate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(6, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                currdate.Advance();
                _games.Add(new BallGame(7, new BallGameDate(currdate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                break;
        }
    }

    /// <summary>
    /// Returns null while either team is missing. Otherwise it counts the games whose winnerOf
    /// result is the same team reference, because == on an interface compares references. Ties and
    /// unplayed 0-0 games count for nobody. The test wins &gt; winsNeeded - 1 means wins &gt;=
    /// winsNeeded. Example: with winsNeeded 3, if the top team has won 3 games, then 3 &gt; 2 and
    /// the top team is the winner. The top team is checked first.
    /// </summary>
    public ITeam Winner
    {
        get
        {
            if (topTeam == null || bottomTeam == null) return null;

            ITeam winner = null;
            int winsTop = _games.Where(game => winnerOf(game) == topTeam).Select(game => game.Id).Count();
            if (winsTop > winsNeeded - 1)
            {
                winner = topTeam;
            }
            else
            {
                int winsBottom = _games.Where(game => winnerOf(game) == bottomTeam).Select(game => game.Id).Count();
                if (winsBottom > winsNeeded - 1)
                {
                    winner = bottomTeam;
                }
            }

            return winner;
        }
    }

    /// <summary>
    /// True once either team has reached winsNeeded wins. It is false whenever a team is missing.
    /// </summary>
    public bool IsFinished()
    {
        return !(Winner == null);
    }

    /// <summary>
    /// The higher score wins. Equal scores, including the 0-0 that every newly scheduled game
    /// starts with, return null.
    /// </summary>
    public static ITeam winnerOf(IBallGame game)
    {
        ITeam winner = null;
        if (game.AwayScore > game.HomeclubScore)
        {
            winner = game.VisitorTeam;
        } 
        else if (game.AwayScore < game.HomeclubScore)
        {
            winner = game.HomeclubTeam;
        } 
        return winner;
    }

    /// <summary>
    /// Mirrors winnerOf: the lower score loses, and equal scores return null.
    /// </summary>
    public static ITeam loserOf(IBallGame game)
    {
        ITeam loser = null;
        if (game.AwayScore < game.HomeclubScore)
        {
            loser = game.VisitorTeam;
        }
        else if (game.AwayScore > game.HomeclubScore)
        {
            loser = game.HomeclubTeam;
        }
        return loser;
    }

    /// <summary>
    /// Uses the same counting as Winner. Passing null counts the tied or unplayed games, because
    /// winnerOf returns null for them.
    /// </summary>
    public int WinsForTeam(ITeam team)
    {
        return _games.Where(game => winnerOf(game) == team).Select(game => game.Id).Count();
    }

    /// <summary>
    /// ToArray returns a new array, so callers cannot add or remove series games through it. The
    /// game objects themselves are shared.
    /// </summary>
    public IBallGame[] GetGames()
    {
        return _games.ToArray();
    }

    private BallGameDate elementToDate(XElement element)
    {
        // Reads the day, month and year attributes of a Date element, in the argument order day,
        // month, year.
        return new BallGameDate(attributeAsInt(element, "day"), attributeAsInt(element, "month"), attributeAsInt(element, "year"));
    }

    private BallGameStatus attributeToGameStatus(XElement element, string attributeName)
    {
        // Unlike type and stage, this parse is case-sensitive. It matches the names that ToElement
        // writes with ToString.
        return (BallGameStatus)Enum.Parse(typeof(BallGameStatus), element.Attribute(attributeName).Value);
    }
    /// <summary>
    /// Every loaded game gets id 0. Winner and WinsForTeam only select Id before counting, so the
    /// count is not affected.
    /// </summary>
    private IBallGame elementToGame(XElement element, TeamStore store)
    {
        return new BallGame(0, 
                elementToDate(element.Element("Date")),
                store.GetTeamById(childElementToInt(element, "HomeTeam")),
                store.GetTeamById(childElementToInt(element, "AwayTeam")),
                attributeToGameStatus(element, "status"),
                attributeAsInt(element, "homeScore"),
                attributeAsInt(element, "awayScore"));
    }
    private void xmlToGames(XElement games, TeamStore store)
    {
        // Every child element is read as a game, whatever its name, and the list capacity equals
        // the number of children.
        _games = new List<IBallGame>(games.Elements().Count());
        foreach (XElement game in games.Elements())
        {
            _games.Add(elementToGame(game, store));
        }
    }

    private XElement gameDateToElement(BallGameDate date)
    {
        return new XElement("Date",
            new XAttribute("year", date.Year),
            new XAttribute("month", date.Month),
            new XAttribute("day", date.Day));
    }

    /// <summary>
    /// Writes the scores and status as attributes and the team ids and date as child elements,
    /// matching what elementToGame reads. Both teams of the game must be non-null.
    /// </summary>
    private XElement gameToElement(IBallGame game)
    {
        return new XElement("Game",
            new XAttribute("awayScore", game.AwayScore),
            new XAttribute("homeScore", game.HomeclubScore),
            new XElement("HomeTeam", game.HomeclubTeam.Id),
            new XElement("AwayTeam", game.VisitorTeam.Id),
            new XAttribute("status", game.Status.ToString()),
            gameDateToElement(game.Date));
    }

    private XElement gamesToElement(List<IBallGame> games)
    {
        XElement gamesElement = new XElement("Games");
        foreach (IBallGame game in games)
        {
            gamesElement.Add(gameToElement(game));
        }
        return gamesElement;
    }

    /// <summary>
    /// The caller chooses the element name; the XML constructor does not check it. The teams are
    /// written only when they are set.
    /// </summary>
    public XElement ToElement(string name)
    {
        XElement element = new XElement(name,
            new XAttribute("winsNeeded", winsNeeded),
            new XAttribute("type", Series.ToString()),
            new XAttribute("stage", Stage.ToString()));
        if (topTeam != null)
        {
            element.Add(new XElement("TopTeam", topTeam.Id));
        }
        if (bottomTeam != null)
        {
            element.Add(new XElement("BottomTeam", bottomTeam.Id));
        }
        // An empty game list is left out. Reloading it still yields an empty list, because the
        // constructor creates one before looking for Games.
        if (_games != null && _games.Count() > 0)
        {
            element.Add(gamesToElement(_games));
        }
        return element;
    }
}
}
