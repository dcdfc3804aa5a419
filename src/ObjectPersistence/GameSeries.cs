/*
 * Models a playoff series between two teams. It builds a fixed schedule of games from the number
 * of wins needed, decides the winner by counting won games, and saves itself to and loads itself
 * from XML. A series can be created in three ways: from XML, fully scheduled from two teams and a
 * start date, or empty with both teams null until Initialize fills them in. Winner, IsFinished and
 * WinsForTeam all read the games' scores and compare the teams in each game to topTeam and
 * bottomTeam with ==. ToElement writes the same attribute and element names that the XML
 * constructor reads, so a saved series can be loaded back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{

    public class GameSeries
    {
        /// <summary>
        /// Number of game wins that take the series. It is Winner's threshold, and its value (1, 3
        /// or 4) picks which schedule is built.
        /// </summary>
        private int winsNeeded;
        public PlayOffStage Stage;
        public SeriesType Series;
        /// <summary>
        /// Capacity 7 covers the longest schedule built here. xmlToGames replaces this list with
        /// one sized to the saved games.
        /// </summary>
        private List<IBallGame> _games;
        public ITeam topTeam;
	    public ITeam bottomTeam;
	

        /* Constructors */
        public GameSeries(XElement element, TeamStore store)
        {
            // These attribute names match the ones ToElement writes. A missing attribute makes
            // .Value throw, and a non-numeric value makes Convert.ToInt32 throw.
            winsNeeded = GameSeries.attributeAsInt(element, "winsNeeded");
            Series = GameSeries.attributeAsSeriesType(element, "type");
            Stage = GameSeries.attributeAsStage(element, "stage");

            _games = new List<IBallGame>(7);

            // TopTeam and BottomTeam are optional because ToElement omits a team that is not yet
            // set. Without the element, the field stays null.
            if (element.Element("TopTeam") != null)
            {
                int id = GameSeries.childElementToInt(element, "TopTeam");
                topTeam = store.GetTeamById(id);
            }

            if (element.Element("BottomTeam") != null)
            {
                int id = GameSeries.childElementToInt(element, "BottomTeam");
                bottomTeam = store.GetTeamById(id);
            }

            // Without a Games element, the empty list created above stays in place.
            if (element.Element("Games") != null)
            {
                xmlToGames(element.Element("Games"), store);
            }
        }

        public GameSeries(ITeam topTeam, ITeam bottomTeam, PlayOffStage stage, SeriesType series, int winsNeeded, BallGameDate date)
        {
            this.topTeam = topTeam;
            this.bottomTeam = bottomTeam;
            Stage = stage;
            Series = series;
            this.winsNeeded = winsNeeded;
            _games = new List<IBallGame>(7);

            // Advance acts on this new instance, not on the caller's date. Each game gets its own
            // BallGameDate built from the current value, so the games fall on successive dates.
            var gameDate = new BallGameDate(date);

            /* Add games for the team combination */
            switch (winsNeeded)
            {
                // One game, with the top team in the third argument slot. That is the slot
                // elementToGame fills with the home team.
                case 1:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    break;
                // Five games for three wins. The top team is in the home slot for games 1, 2 and
                // 5, and the bottom team for games 3 and 4.
                case 3:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    break;
                // Seven games for four wins. The top team is in the home slot for games 1, 2, 6
                // and 7, and the bottom team for games 3, 4 and 5. Any winsNeeded other than 1, 3
                // or 4 leaves the list empty.
                case 4:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(6, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(7, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    break;
            }
        }

        /// <summary>
        /// Builds a series whose teams are not yet known. It has no games until Initialize is
        /// called with the teams and a start date.
        /// </summary>
        public GameSeries(PlayOffStage stage, SeriesType series, int winsNeeded)
        {

            topTeam = null;
            bottomTeam = null;
            Stage = stage;
            Series = series;
            this.winsNeeded = winsNeeded;
            _games = new List<IBallGame>(7);
        }

        /* Properties */
        public int WinsNeeded
        {
            get
            {
                return winsNeeded;
            }
        }

        /* XML */
        public static int attributeAsInt(XElement element, string attributeName)
        {
            return Convert.ToInt32(element.Attribute(attributeName).Value);
        }

        private static SeriesType attributeAsSeriesType(XElement element, string attributeName)
        {
            // ignoreCase is true, so the stored name may differ in case. attributeToGameStatus
            // below is case-sensitive.
            return (SeriesType)Enum.Parse(typeof(SeriesType), element.Attribute(attributeName).Value, true);
        }

        private static PlayOffStage attributeAsStage(XElement element, string attributeName)
        {
            return (PlayOffStage)Enum.Parse(typeof(PlayOffStage), element.Attribute(attributeName).Value, true);
        }

        private static int childElementToInt(XElement element, string childName)
        {
            return Convert.ToInt32(element.Element(childName).Value);
        }
        /// <summary>
        /// Sets the teams and rebuilds the schedule with the same cases as the scheduling
        /// constructor. Clear first discards any existing games, including their scores.
        /// </summary>
        public void Initialize(ITeam topTeam, ITeam bottomTeam, BallGameDate date)
        {

            this.bottomTeam = bottomTeam;
            this.topTeam = topTeam;

            if (_games != null)
            {
                _games.Clear();
            }
            var gameDate = new BallGameDate(date);

            /* Add games for the team combination */
            switch (winsNeeded)
            {
                case 1:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    break;
                case 3:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    break;
                case 4:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(6, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    gameDate.Advance();
                    _games.Add(new BallGame(7, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled));
                    break;
            }
        }
        public ITeam Winner
        {
            get
            {
                // Stays null unless one team reaches the threshold. A null result means IsFinished
                // reports false.
                ITeam winnerTeam = null;

                // winnerOf returns null for equal scores, so those games count for neither team
                // unless topTeam is itself null. Example: winsNeeded 4 and four top-team wins
                // gives 4 > 3, so the top team wins.
                int winnerCount = _games.Where(game => GameSeries.winnerOf(game) == topTeam).Select(game => game.Id).Count();

                // The comparison > winsNeeded - 1 means "at least winsNeeded".
                if (winnerCount > winsNeeded - 1)
                {
                    winnerTeam = topTeam;
                }
                else
                {
                    // The bottom team is only counted when the top team has not reached the
                    // threshold.
                    winnerCount = _games.Where(game => GameSeries.winnerOf(game) == bottomTeam).Select(game => game.Id).Count();
                    if (winnerCount > winsNeeded - 1)
                    {
                        winnerTeam = bottomTeam;
                    }
                }

                return winnerTeam;
            }
        }

        public bool IsFinished()
        {
            // Each call recounts every game through Winner.
            return (Winner != null);
        }

        public static ITeam winnerOf(IBallGame game)
        {
            // Example: away 3 and home 5 returns the home team. Equal scores leave the result
            // null.
            ITeam theWinner = null;

            if (game.AwayScore > game.HomeclubScore)
            {
                theWinner = game.VisitorTeam;
            }
            else
            {
                if (game.AwayScore < game.HomeclubScore)
                {
                    theWinner = game.HomeclubTeam;
                }
            }

            return theWinner;
        }

        public static ITeam loserOf(IBallGame game)
        {
            // This mirrors winnerOf. Away 3 and home 5 returns the visitor, and equal scores give
            // null.
            ITeam theLoser = null;

            if (game.AwayScore < game.HomeclubScore)
            {
                theLoser = game.VisitorTeam;
            }
            else
            {
                if (game.AwayScore > game.HomeclubScore)
                {
                    theLoser = game.HomeclubTeam;
                }
            }

            return theLoser;
        }

        /* Methods */
        public int WinsForTeam(ITeam team)
        {
            // Only the number of games this team won is counted.
            return _games.Where(game => winnerOf(game) == team).Select(game => game.Id).Count();
        }

        public IBallGame[] GetGames()
        {
            // ToArray returns a new array, so adding to or removing from it leaves _games
            // unchanged.
            return _games.ToArray();
        }

        private BallGameDate elementToDate(XElement element)
        {
            // Reads the day, month and year attributes that gameDateToElement writes. The
            // constructor takes them in day, month, year order.
            return new BallGameDate(GameSeries.attributeAsInt(element, "day"),
				GameSeries.attributeAsInt(element, "month"),
                GameSeries.attributeAsInt(element, "year"));
        }

        private BallGameStatus attributeToGameStatus(XElement element, string attributeName)
        {
            // No ignoreCase argument is passed, so the name must match a BallGameStatus member
            // exactly, as Status.ToString() writes it.
            return (BallGameStatus)Enum.Parse(typeof(BallGameStatus), element.Attribute(attributeName).Value);
        }
	
        private IBallGame elementToGame(XElement element, TeamStore store)
        {
            // Saved games carry no id, so every loaded game gets 0. The HomeTeam id goes in the
            // same argument slot the scheduled games use for the team listed first.
            return new BallGame(0, elementToDate( element.Element("Date") ),
                store.GetTeamById( GameSeries.childElementToInt(element, "HomeTeam") ),
				store.GetTeamById( GameSeries.childElementToInt(element, "AwayTeam") ),
                attributeToGameStatus(element, "status"),
                GameSeries.attributeAsInt(element, "homeScore"),
                GameSeries.attributeAsInt(element, "awayScore") );
        }

        private void xmlToGames(XElement games, TeamStore store)
        {
            // Replaces the list with one sized to the number of child elements. Every child is
            // read as a game, whatever its name.
            _games = new List<IBallGame>(games.Elements().Count());
            foreach (var element in games.Elements())
            {
                _games.Add(elementToGame(element, store));
            }
        }

        private XElement gameDateToElement(BallGameDate date)
        {
            return new XElement("Date",
                new XAttribute("year", date.Year),
                new XAttribute("month", date.Month),
                new XAttribute("day", date.Day));
        }

        private XElement gameToElement(IBallGame game)
        {
            // XAttribute and XElement contents may be mixed in any order. Attributes end up on
            // Game, and elements become its children, which is the layout elementToGame reads.
            return new XElement("Game",
                new XAttribute("awayScore", game.AwayScore),
                new XAttribute("homeScore", game.HomeclubScore),
                new XElement("HomeTeam", game.HomeclubTeam.Id),
                new XElement("AwayTeam", game.VisitorTeam.Id),
                new XAttribute("status", game.Status.ToString()),
                gameDateToElement(game.Date) );
        }

        private XElement gamesToElement(List<IBallGame> games)
        {
            var element = new XElement("Games");
            foreach (var game in games)
            {
                element.Add(gameToElement(game));
            }

            return element;
        }

        public XElement ToElement(string name)
        {
            // The names winsNeeded, type and stage are the ones the XML constructor reads back.
            // The enum values are written by name to suit Enum.Parse.
            var element = new XElement(name,
                                    new XAttribute("winsNeeded", winsNeeded),
                                    new XAttribute("type", Series.ToString()),
				                    new XAttribute("stage", Stage.ToString()));

            // A team that is not set is left out, and loading the XML back then leaves that field
            // null.
            if (topTeam != null) element.Add(new XElement("TopTeam", topTeam.Id));
            if (bottomTeam != null) element.Add(new XElement("BottomTeam", bottomTeam.Id));

            // An empty list writes no Games element, so loading it back gives the constructor's
            // empty list.
            if (_games != null && _games.Count() > 0)
            {
                element.Add(gamesToElement(_games));
            }

            return element;
        }
    }
}
