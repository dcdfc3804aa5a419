/*
 * Models a playoff series between two teams: it builds a schedule of games, works out the series
 * winner from game scores, and writes itself to and reads itself from XML. A series comes from one
 * of three constructors: from an XElement, with a TeamStore turning stored ids back into teams;
 * from two teams and a start date, which also builds the schedule; or with no teams, to be given
 * teams and a schedule later by Initialize. The schedule and the win count both depend on
 * winsNeeded. ToElement writes the same attributes and child elements that the XML constructor
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
    public class AAAGameSeries
    {
        /// <summary>
        /// Number of game wins that takes the series; it also picks how many games are scheduled (1
        /// gives 1 game, 3 gives 5, 4 gives 7).
        /// </summary>
        private int winsNeeded;

        public AAAStage Stage;
        public AAASeriesType Series;
        /// <summary>
        /// Games in schedule order; Winner and WinsForTeam count over this list.
        /// </summary>
        private List<IBallGame> _games;
        public ITeam topTeam;
        public ITeam bottomTeam;

        /// <summary>
        /// A missing TopTeam, BottomTeam or Games child leaves that part unset, matching ToElement,
        /// which skips null teams and empty game lists.
        /// </summary>
        public AAAGameSeries(XElement element, TeamStore store)
        {
            winsNeeded = attributeAsInt(element, "winsNeeded");
            Series = attributeAsAAASeriesType(element, "type");
            Stage = attributeAsAAAStage(element, "stage");
            // Stays empty unless a Games element replaces it in xmlToGames.
            _games = new List<IBallGame>(7);

            if (element.Element("TopTeam") != null)
            {
                int id = childElementToInt(element, "TopTeam");
                
                topTeam = store.GetTeamById(id);
            }
            if (element.Element("BottomTeam") != null)
            {
                int id = childElementToInt(element, "BottomTeam");
                bottomTeam = store.GetTeamById(id);
            }
            if (element.Element("Games") != null)
            {
                xmlToGames(element.Element("Games"),store);
            }
        }
        
        public AAAGameSeries(ITeam topTeam, ITeam bottomTeam,AAAStage stage, AAASeriesType series, int winsNeeded, BallGameDate date)
        {
            this.topTeam = topTeam;
            this.bottomTeam = bottomTeam;
            Stage = stage;
            Series = series;
            this.winsNeeded = winsNeeded;
            _games = new List<IBallGame>(7);
            // Each game below gets its own new BallGameDate built from gameDate, because gameDate
            // itself keeps being advanced for the next game.
            BallGameDate gameDate = new BallGameDate(date);

            // The third BallGame argument is the slot that elementToGame fills from HomeTeam, so
            // best-of-five hosts 2-2-1 (top, top, bottom, bottom, top) and best-of-seven 2-3-2.
            // Any winsNeeded other than 1, 3 or 4 gives no games.
            switch(winsNeeded)
            {
                case 1:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    break;
                case 3:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    break;
                case 4:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(6, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(7, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Builds an empty series with no teams and no games; Initialize must be called before
        /// games exist or Winner can return a team.
        /// </summary>
        public AAAGameSeries(AAAStage stage, AAASeriesType series, int winsNeeded)
        {
            topTeam = null;
            bottomTeam = null;
            Stage = stage;
            Series = series;
            this.winsNeeded = winsNeeded;
            _games = new List<IBallGame>(7);
        }
        public int WinsNeeded
        {
            get
            {
                return winsNeeded;
            }
        }


        #region xmlUtilities
        public static int attributeAsInt(XElement element, string attributeName)
        {
            // Element.Attribute returns null for a missing attribute, so a missing attribute
            // throws here. Text that is not a number makes Convert throw.
            return Convert.ToInt32(element.Attribute(attributeName).Value);
        }

        private static AAASeriesType attributeAsAAASeriesType(XElement element, string attributeName)
        {
            // Parsing ignores case, so "final" and "Final" give the same value.
            return (AAASeriesType)Enum.Parse(typeof(AAASeriesType), element.Attribute(attributeName).Value, true);
        }

        private static AAAStage attributeAsAAAStage(XElement element, string attributeName)
        {
            return (AAAStage)Enum.Parse(typeof(AAAStage), element.Attribute(attributeName).Value, true);
        }
        private static int childElementToInt(XElement element, string childName)
        {
            // Callers check that the child exists first, because a missing child gives null and
            // throws here.
            return Convert.ToInt32(element.Element(childName).Value);
        }
        #endregion

        /// <summary>
        /// Sets both teams and rebuilds the schedule from date, discarding any games already held,
        /// played or not. The schedule follows the same rules as the scheduling constructor.
        /// </summary>
        public void Initialize(ITeam topTeam, ITeam bottomTeam,BallGameDate date)
        {
            this.bottomTeam = bottomTeam;
            this.topTeam = topTeam;

            if (_games != null)
                _games.Clear();
            BallGameDate gameDate = new BallGameDate(date);
            

            switch(winsNeeded)
            {
                case 1:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    break;
                case 3:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    break;
                case 4:
                    _games.Add(new BallGame(1, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(2, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(3, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(4, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(5, new BallGameDate(gameDate), bottomTeam, topTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(6, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    gameDate.Advance();
                    _games.Add(new BallGame(7, new BallGameDate(gameDate), topTeam, bottomTeam, BallGameStatus.Scheduled, 0, 0));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Null until both teams are set. Because == on interface types compares references, a game
        /// counts only if its team objects are the very instances held in topTeam and bottomTeam.
        /// </summary>
        public ITeam Winner
        {
            get
            {
                if (topTeam == null || bottomTeam == null)
                    return null;
                ITeam winner = null;
                // winnerOf gives null for a tied game, so a tie counts for neither team.
                int topTeamGameWins = _games.Where(game => winnerOf(game) == topTeam).Select(game => game.Id).Count();
                // This means "at least winsNeeded". With winsNeeded 4, four top wins pass (4 > 3)
                // and three do not; with winsNeeded 0, topTeam is returned even with no games.
                if (topTeamGameWins > winsNeeded - 1)
                    winner = topTeam;
                else
                {
                    // Bottom wins are only checked when the top team has not won, so topTeam takes
                    // priority if both could qualify.
                    int bottomTeamGameWins = _games.Where(game => winnerOf(game) == bottomTeam).Select(game => game.Id).Count();
                    if (bottomTeamGameWins > winsNeeded - 1)
                        winner = bottomTeam;
                }

                return winner;
            }
        }

        public bool IsFinished()
        {
            return Winner != null;
        }

        /// <summary>
        /// Equal scores give null, and so do unplayed games at 0-0.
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
        /// Mirrors winnerOf: the team with the lower score, or null on a tie.
        /// </summary>
        public static ITeam loserOf(IBallGame game)
        {
            ITeam loser = null;
            if (game.AwayScore < game.HomeclubScore)
            {
                loser = game.VisitorTeam;
            }
            else if(game.AwayScore > game.HomeclubScore)
            {
                loser = game.HomeclubTeam;
            }
            return loser;
        }

        /// <summary>
        /// Counts the games team won, using the same reference comparison and tie rule as Winner.
        /// </summary>
        public int WinsForTeam(ITeam team)
        {
            return _games.Where(game => winnerOf(game) == team).Select(game => game.Id).Count();
             
        }


        public IBallGame[] GetGames()
        {
            // ToArray returns a new array, so callers cannot add or remove games in the series,
            // though the game objects are shared with it.
            return _games.ToArray();
        }

        #region fromXml
        private BallGameDate elementToDate(XElement element)
        {
            return new BallGameDate(attributeAsInt(element, "day"), attributeAsInt(element, "month"), attributeAsInt(element, "year"));
        }
        private BallGameStatus attributeToGameStatus(XElement element, string attributeName)
        {
            // Unlike the stage and type attributes, this parse is case-sensitive; status is
            // written with ToString, so saved values parse back.
            return (BallGameStatus)Enum.Parse(typeof(BallGameStatus), element.Attribute(attributeName).Value);
        }

        private IBallGame elementToGame(XElement element, TeamStore store)
        {
            // Loaded games get id 0, not their place in the series; counting in Winner does not
            // depend on ids.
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
            // Every child of Games is read as a game whatever its element name, and this list
            // replaces the one made in the constructor.
            _games = new List<IBallGame>(games.Elements().Count());
            foreach (XElement element in games.Elements())
            {
                _games.Add(elementToGame(element,store));
            }
        }
        #endregion

        #region toXml
        private XElement gameDateToElement(BallGameDate date)
        {
            // Writes the year, month and day attributes that elementToDate reads back.
            return new XElement("Date", new XAttribute("year", date.Year), new XAttribute("month", date.Month), new XAttribute("day", date.Day));;
        }

        private  XElement gameToElement(IBallGame game)
        {
            // Writes exactly the names elementToGame reads; both teams must be non-null because
            // their Id is read.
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
            XElement element = new XElement("Games");
            foreach (IBallGame g in games)
            {
                element.Add(gameToElement(g));
            }
            return element;
        }

        /// <summary>
        /// name is the caller's choice of element name, and the XML constructor does not check it.
        /// Attribute values use enum names so the constructor's Enum.Parse can read them back.
        /// </summary>
        public XElement ToElement(string name)
        {
            XElement s = new XElement(name, 
                new XAttribute("winsNeeded", winsNeeded),
                new XAttribute("type", Series.ToString()),
                new XAttribute("stage", Stage.ToString()));
            if (topTeam != null)
            {
                s.Add(new XElement("TopTeam", topTeam.Id));
            }
            if (bottomTeam != null)
            {
                s.Add(new XElement("BottomTeam", bottomTeam.Id));
            }

            // An empty game list is left out, and loading without a Games element gives an empty
            // list again.
            if (_games != null && _games.Count() > 0)
            {
                s.Add(gamesToElement(_games));
            }
            return s;
        }

        #endregion
    }
}
