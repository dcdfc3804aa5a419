/*
 * Holds one game's id, date, teams, status, scores and rewards. Reset takes back the win and loss
 * that a finished result accounts for from both teams, then returns the game to Scheduled with
 * zeroed scores and rewards.
 */
namespace ObjectPersistence
{
    public class BallGame : IBallGame
    {
        /// <summary>
        /// -1 marks a game with no assigned id; the constructor without an id keeps this value.
        /// </summary>
        private int _id = -1;

        private BallGameDate _date;
        private ITeam _homeclub;
        private ITeam _visitor;

        public BallGame(int id, BallGameDate date, ITeam homeclubTeam, ITeam visitorTeam, BallGameStatus status, int homeScore, int awayScore)
        {
            this._id = id;
            this._date = date;
            this._homeclub = homeclubTeam;
            this._visitor = visitorTeam;

            this.Status = status;
            this.HomeclubScore = homeScore;
            this.AwayScore = awayScore;
        }

        /// <summary>
        /// Both scores start at 0 when they are not given.
        /// </summary>
        public BallGame(int id, BallGameDate date, ITeam homeclubTeam, ITeam visitorTeam, BallGameStatus status)
            : this(id, date, homeclubTeam, visitorTeam, status, 0, 0)
        {
        }

        public BallGame(BallGameDate date, ITeam homeclubTeam, ITeam visitorTeam, BallGameStatus status, int homeScore, int awayScore)
            : this(-1, date, homeclubTeam, visitorTeam, status, homeScore, awayScore)
        {
        }

        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Has no setter; only the constructors and Copy set the date.
        /// </summary>
        public BallGameDate Date
        {
            get
            {
                return this._date;
            }
        }

        public ITeam HomeclubTeam
        {
            get
            {
                return this._homeclub;
            }
            set
            {
                this._homeclub = value;
            }
        }

        public ITeam VisitorTeam
        {
            get
            {
                return this._visitor;
            }
            set
            {
                this._visitor = value;
            }
        }

        public BallGameStatus Status { get; set; }
        public int HomeclubScore { get; set; }
        public int AwayScore { get; set; }
        public int CurrencyEarned { get; set; }
        public int MLBucksEarned { get; set; }
        public PostMatchSummary.PerformanceRating PerformanceRating { get; set; }

        public float MoraleScore { get; set; }

        /// <summary>
        /// Copies only the id, date and both teams; status, scores, rewards, rating and morale keep
        /// their current values.
        /// </summary>
        public void Copy(IBallGame game)
        {
            this._id = game.Id;
            this._date = game.Date;
            this._homeclub = game.HomeclubTeam;
            this._visitor = game.VisitorTeam;
        }

        public void Reset()
        {
            // Team stats change only for a Finished game. A tie goes to the else branch and is
            // taken back as a home loss and a visitor win: home 5, away 3 removes one win from
            // home and one loss from the visitor, while 4 to 4 removes a loss from home and a win
            // from the visitor.
            if (this.Status == BallGameStatus.Finished)
            {
                if (this.HomeclubScore > this.AwayScore)
                {
                    this._homeclub.IncrementStat(TeamStatType.Wins, -1);
                    this._visitor.IncrementStat(TeamStatType.Losses, -1);
                }

                else
                {
                    this._homeclub.IncrementStat(TeamStatType.Losses, -1);
                    this._visitor.IncrementStat(TeamStatType.Wins, -1);
                }
            }
            // PerformanceRating and MoraleScore are not cleared.
            this.Status = BallGameStatus.Scheduled;
            this.HomeclubScore = 0;
            this.AwayScore = 0;
            this.CurrencyEarned = 0;
            this.MLBucksEarned = 0;
        }
    }
}
