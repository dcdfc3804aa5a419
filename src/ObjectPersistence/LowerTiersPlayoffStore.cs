/*
 * Runs a two-stage playoff for one tier and league and keeps it on disk as XML. The constructor
 * picks two teams per division from regular-season results, then builds one series per division.
 * ProcessState is called as games finish: it drops unplayed games of decided series and, once
 * every series of the current stage is finished, opens the league series between the division
 * winners. _allGames holds the games that are current or kept as played; the schedule, team and
 * result queries read from it. SaveToFile and LoadFromFile write and rebuild the stage, the chosen
 * teams and every series.
 */
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace ObjectPersistence
{
    public class LowerTiersPlayoffStore
    {
        /// <summary>
        /// Division or League, and the stage whose series ProcessState checks; it only moves
        /// forward, through ProcessState.
        /// </summary>
        public LowerTierStage CurrentStage;
        /// <summary>
        /// Keyed by series type; the constructor fills the DivisionA, DivisionB and League entries,
        /// and LoadFromFile replaces each entry that the file holds.
        /// </summary>
        public Dictionary<LowerTierSeriesType, LowerTierGameSeries> SeriesInPlayOff = new Dictionary<LowerTierSeriesType, LowerTierGameSeries>(9);
        /// <summary>
        /// Set by ProcessState when it opens a new stage: true if the human team then has at least
        /// one scheduled game in _allGames.
        /// </summary>
        public bool StageHasJustFinished = false;
        private BallGameDate previousSeriesFinishedDate;
        /// <summary>
        /// The two chosen teams of a division: index 0 is the first-half leader (or the forced
        /// human team) and index 1 is the second-half qualifier.
        /// </summary>
        private List<ITeam> _divisionATeams;
        private List<ITeam> _divisionBTeams;
        /// <summary>
        /// Every playoff game offered to callers; games still scheduled in a finished series are
        /// taken out by ProcessState and skipped by LoadFromFile.
        /// </summary>
        private List<IBallGame> _allGames;

        // These attributes are used to store which tier of playoffs (Class A, Class F, etc.) the user is playing in.
        public Tier Tier;
        public string League;

        private static readonly Random coinFlipRandom = new Random();

        //ROOT XML
        private static readonly string CYVERA_ROOT_XML = "CYVERA";
        /// <summary>
        /// Maps the League stage to PlayOffStage.League and every other stage to
        /// PlayOffStage.Division.
        /// </summary>
        public static PlayOffStage LowerTierStageToPlayoffStage(LowerTierStage stage)
        {
            PlayOffStage playOffStage = PlayOffStage.Division;
            if (stage == LowerTierStage.League)
            {
                playOffStage = PlayOffStage.League;
            }
            return playOffStage;
        }

        /// <summary>
        /// Leaves _allGames and the division lists null, so LoadFromFile must run before any query
        /// or ProcessState call.
        /// </summary>
        public LowerTiersPlayoffStore()
        {
        }

        public LowerTiersPlayoffStore(TeamStore store, Tier tier, string league)
        {
            SeriesInPlayOff.Add(LowerTierSeriesType.DivisionA, new LowerTierGameSeries(LowerTierStage.Division, LowerTierSeriesType.DivisionA, 3));
            SeriesInPlayOff.Add(LowerTierSeriesType.DivisionB, new LowerTierGameSeries(LowerTierStage.Division, LowerTierSeriesType.DivisionB, 3));
            SeriesInPlayOff.Add(LowerTierSeriesType.League, new LowerTierGameSeries(LowerTierStage.League, LowerTierSeriesType.League, 3));

            // Must exist before initializeStage, because initializeSeries appends each new series'
            // games to it.
            _allGames = new List<IBallGame>();
            CurrentStage = LowerTierStage.Division;
            BestUserPlayoffStage = LowerTierStage.Division;
            choosePlayOffTeams(store, tier, league);
            initializeStage(LowerTierStage.Division);

            Tier = tier;
            League = league;
        }
        /// <summary>
        /// The furthest stage that the human team has reached; it is raised to League when the user
        /// team plays in the league series.
        /// </summary>
        public LowerTierStage BestUserPlayoffStage { get; set; }

        public void Reset()
        {
            // After this, PlayoffsAreOver returns false and Champion returns null, because the
            // League key is gone.
            SeriesInPlayOff.Clear();
        }

        private int FirstHalfOfLeague(ITeam team)
        {
            // The game at index count/2 splits the season; with 10 games it is the sixth. If the
            // team has no games, the [0] index throws.
            IBallGame midGame = team.GetBallGames().Skip(team.GetBallGames().Count() / 2).ToArray()[0];
            // Counts finished games the team won that are dated before the split game, so the
            // split game's own date is not counted here.
            return team.GetBallGames().Where(game => game.Status == BallGameStatus.Finished && GameSeries.winnerOf(game) == team && game.Date.LessThan(midGame.Date)).Count();
        }
        
        private int SecondHalfOfLeague(ITeam team)
        {
            IBallGame midGame = team.GetBallGames().Skip(team.GetBallGames().Count()/2).ToArray()[0];
            // Counts finished wins dated after the split game; games on the split game's own date
            // fall in neither half.
            return team.GetBallGames().Where(game => game.Status == BallGameStatus.Finished && GameSeries.winnerOf(game) == team && game.Date.GreaterThan(midGame.Date)).Count();
        }
        
        private int HumanHasPriority(ITeam team)
        {
            // Gives the human team 10 and every other team 0, so on a tie the human team sorts
            // first.
            return (team==CYVERAGameState.Instance.HumanPlayer.Team)? 10 : 0;
        }
        
        public PlayoffResult GetUserPlayoffResult()
        {    
            // Missed if _allGames holds no game with the human team, Won if it is the champion,
            // and otherwise Eliminated. While the league series is still unfinished, Champion is
            // null, so a team that has games reads as Eliminated.
            return (GetBallGamesByTeam(CYVERAGameState.Instance.HumanPlayer.Team) == null 
                || GetBallGamesByTeam(CYVERAGameState.Instance.HumanPlayer.Team).Count == 0)? PlayoffResult.Missed :
                    (CYVERAGameState.Instance.HumanPlayer.Team == Champion())? PlayoffResult.Won : PlayoffResult.Eliminated;
        }
        
        /// <summary>
        /// Comparison for List.Sort that orders by first-half wins, then puts the human team first,
        /// then orders by Id.
        /// </summary>
        private int compareFirstHalfDescending(ITeam teamA, ITeam teamB)
        {
            int result = CompareFirstHalfOfLeague(teamA, teamB);
            if (result == 0)
            {
                result = compareHumanHasPriorityDescending(teamA, teamB);
                if (result == 0)
                {
                    result = compareCoinFlipDescending(teamA, teamB);
                }
            }
            return result;
        }
        
        private int compareSecondHalfDescending(ITeam teamA, ITeam teamB)
        {
            // The second-half ordering ranks by second-half wins first and uses total wins only to
            // break ties.
            int result = CompareSecondHalfOfLeague(teamA, teamB);
            if (result == 0)
            {
                result = compareWinStatsDescending(teamA, teamB);
                if (result == 0)
                {
                    result = compareHumanHasPriorityDescending(teamA, teamB);
                    if (result == 0)
                    {
                        result = compareCoinFlipDescending(teamA, teamB);
                    }
                }
            }
            return result;
        }
        
        private int CompareFirstHalfOfLeague(ITeam teamA, ITeam teamB)
        {
            int winsA = FirstHalfOfLeague(teamA);
            int winsB = FirstHalfOfLeague(teamB);
            if (winsA==winsB)
            {
                return 0;
            }
            // Returns 1 when A has fewer wins, so the team with more wins sorts first: with 8 and
            // 5 wins, the team with 8 comes first.
            return (winsA < winsB) ? 1 : -1;
        }

        private int CompareSecondHalfOfLeague(ITeam teamA, ITeam teamB)
        {
            int winsA = SecondHalfOfLeague(teamA);
            int winsB = SecondHalfOfLeague(teamB);
            if (winsA==winsB)
            {
                return 0;
            }
            return (winsA < winsB) ? 1 : -1;
        }
        
        /// <summary>
        /// Orders teams by Id so the final tie-break is consistent; the random coinFlip method is
        /// not used by the sort.
        /// </summary>
        private int compareCoinFlipDescending(ITeam teamA, ITeam teamB)
        {
            // num is 0 and is compared with the sign of the Id comparison. For Ids 3 and 7,
            // 3.CompareTo(7) is negative, so this returns -1 and the team with Id 3 sorts first.
            int num = 0;
            int num2 = teamA.Id.CompareTo(teamB.Id);
            if (num==num2)
            {
                return 0;
            }
            return (num < num2) ? 1 : -1;
        }
        
        private int compareHumanHasPriorityDescending(ITeam teamA, ITeam teamB)
        {
            int priorityA = HumanHasPriority(teamA);
            int priorityB = HumanHasPriority(teamB);
            if (priorityA==priorityB)
            {
                return 0;
            }
            return (priorityA < priorityB) ? 1 : -1;
        }
        
        private int compareWinStatsDescending(ITeam teamA, ITeam teamB)
        {
            // Uses the team's season Wins stat, not a count of its games, and sorts the higher
            // value first.
            float value = teamA.GetStat(TeamStatType.Wins).Value;
            float value2 = teamB.GetStat(TeamStatType.Wins).Value;
            if (value == value2)
            {
                return 0;
            }
            return (value < value2) ? 1 : -1;
        }
        
        public int coinFlip(ITeam team)
        {
            // Returns 0 or 1 from the shared generator.
            return coinFlipRandom.Next(2);
        }
        
        private void choosePlayOffTeams(TeamStore store, Tier tier, string league)
        {
            // Division names are upper-cased and made distinct, and only the first two are used,
            // so at least two divisions must exist in this tier and league or the index throws.
            string[] divisions = (from team in store.GetTeams()
                where team.TeamTier == tier && team.League.ToUpper() == league.ToUpper()
                select team.Division.ToUpper()).Distinct().ToArray();
            string divisionAName = divisions[0];
            string divisionBName = divisions[1]; 
            var divisionATeams = (from team in store.GetTeams()
                where team.TeamTier == tier && team.League.ToUpper() == league.ToUpper()
                      && team.Division.ToUpper()==divisionAName
                select team).ToList();
            // After this sort, index 0 holds the team with the most first-half wins.
            divisionATeams.Sort(this.compareFirstHalfDescending);
            var divisionBTeams = (from team in store.GetTeams()
                where team.TeamTier == tier && team.League.ToUpper() == league.ToUpper()
                      && team.Division.ToUpper()==divisionBName
                select team).ToList();
            divisionBTeams.Sort(this.compareFirstHalfDescending);
            // A second, separate list of the same division is kept so that it can be sorted by
            // second-half results.
            var divisionATeams_Lead2Half = (from team in store.GetTeams()
                where team.TeamTier == tier && team.League.ToUpper() == league.ToUpper()
                      && team.Division.ToUpper()==divisionAName
                select team).ToList();
            divisionATeams_Lead2Half.Sort(this.compareSecondHalfDescending);
            var divisionBTeams_Lead2Half = (from team in store.GetTeams()
                where team.TeamTier == tier && team.League.ToUpper() == league.ToUpper()
                      && team.Division.ToUpper()==divisionBName
                select team).ToList();
            divisionBTeams_Lead2Half.Sort(this.compareSecondHalfDescending);
            // A team that leads both halves takes only one spot; the second-half runner-up takes
            // the other. Example: if team X leads both halves and Y is second in the second half,
            // the pair is X and Y.
            if(divisionATeams[0] == divisionATeams_Lead2Half[0])
                divisionATeams_Lead2Half[0] = divisionATeams_Lead2Half[1];
            if(divisionBTeams[0] == divisionBTeams_Lead2Half[0])
                divisionBTeams_Lead2Half[0] = divisionBTeams_Lead2Half[1];
            _divisionATeams = new List<ITeam>(2);
            _divisionATeams.Add(divisionATeams[0]);
            _divisionATeams.Add(divisionATeams_Lead2Half[0]);
            _divisionBTeams = new List<ITeam>(2);
            _divisionBTeams.Add(divisionBTeams[0]);
            _divisionBTeams.Add(divisionBTeams_Lead2Half[0]);
            
            // With ForceUserTeamToPlayoffs set and the human team in this tier and league but not
            // chosen, it replaces the Division A first-half leader, even when it plays in the
            // other division.
            if (PlayoffStore.ForceUserTeamToPlayoffs && tier == CYVERAGameState.Instance.HumanPlayer.Team.TeamTier
                && league.ToUpper() == CYVERAGameState.Instance.HumanPlayer.Team.League.ToUpper()
                && !_divisionATeams.Contains(CYVERAGameState.Instance.HumanPlayer.Team)
                && !_divisionBTeams.Contains(CYVERAGameState.Instance.HumanPlayer.Team))
            {
                _divisionATeams[0] = CYVERAGameState.Instance.HumanPlayer.Team;
            }
        }

        private static XDocument getTemplateDocument()
        {
            // Empty skeleton with the root element and a PlayOffs element; SaveToFile fills
            // PlayOffs.
            return new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("Playoff storage"),
                    new XElement(CYVERA_ROOT_XML,
                        new XElement("PlayOffs")
                    )
                );
        }

        public void LoadFromFile(string pathToFile, TeamStore store)
        {
            _allGames = new List<IBallGame>();
            
            XDocument xref = XDocument.Load(pathToFile);
            
            XElement playOffElement = (xref.Element(CYVERA_ROOT_XML)).Element("PlayOffs");
            
            XElement[] teamsXElements = playOffElement.Elements("Team").ToArray();
            XElement[] seriesXElements = playOffElement.Elements("Series").ToArray();
            
            // Case-insensitive parse of the stage attribute; a missing attribute or an unknown
            // name throws.
            CurrentStage = (LowerTierStage) Enum.Parse(typeof(LowerTierStage), playOffElement.Attribute("stage").Value, true);
            
            // The saved Team elements do not record their division; each team is placed by its
            // franchise league instead. AMERICAN goes to Division A and every other league to
            // Division B.
            _divisionATeams = new List<ITeam>(teamsXElements.Length/2);
            _divisionBTeams = new List<ITeam>(teamsXElements.Length/2);
            ITeam fetchedTeam;
            foreach(XElement teamXElement in teamsXElements)
            {
                // The element text is read as a team Id; a team that is not in the store causes
                // the next line to fail.
                fetchedTeam = store.GetTeamById(Convert.ToInt32(teamXElement.Value));
                if(fetchedTeam.TeamFranchise.League.ToString().ToUpper()=="AMERICAN") _divisionATeams.Add(fetchedTeam);
                else _divisionBTeams.Add(fetchedTeam);
            }
            LowerTierGameSeries series;
            foreach(XElement seriesXElement in seriesXElements)
            {
                series = new LowerTierGameSeries(seriesXElement, store);
                // Assignment, not Add, so a series read from the file overwrites the entry for
                // that key.
                SeriesInPlayOff[series.Series] = series;
                
                // An unfinished series contributes all of its games; a finished one contributes
                // only games that are no longer scheduled, which matches what ProcessState
                // removes.
                if (!series.IsFinished())
                {
                    foreach (IBallGame game in series.GetGames())
                    {
                        _allGames.Add(game);
                    }
                }
                else
                {
                    foreach (IBallGame game in series.GetGames())
                    {
                        if (game.Status != BallGameStatus.Scheduled)
                        {
                            _allGames.Add(game);
                        }
                    }
                }
                
            }
        }
        
        private void initializeSeries(ITeam bottomTeam, ITeam topTeam, LowerTierStage stage, LowerTierSeriesType seriesType, int winsNeeded, BallGameDate beginDate)
        {
            // Initialize gets topTeam first; the stage and winsNeeded arguments are not passed on.
            SeriesInPlayOff[seriesType].Initialize(topTeam, bottomTeam, beginDate);
            _allGames.AddRange(SeriesInPlayOff[seriesType].GetGames());
        }
        
        private void initializeStage(LowerTierStage stage)
        {
            // Games begin on the day after the current game date.
            BallGameDate beginDate = new BallGameDate(CYVERAGameState.Instance.CurrentDate);
            beginDate.Advance();
            // Any other stage value falls through, so no series is created.
            switch (stage)
            {
                case LowerTierStage.Division:
                    initializeDivisionStage(beginDate);
                    break;
                case LowerTierStage.League:
                    initializeLeagueStage(beginDate);
                    break;
            }
        }
        private bool ContainsUserTeam(ITeam[] teams)
        {
            for (int i = 0; i < teams.Length; ++i)
            {
                if (teams[i] == CYVERAGameState.Instance.HumanPlayer.Team)
                    return true;                
            }
            return false;
        }
        
        private void initializeDivisionStage(BallGameDate date)
        {
            // Because initializeSeries takes its bottom team first, _divisionATeams[0] (the
            // first-half leader) is the team passed first to Initialize.
            ITeam topTeamA = _divisionATeams[1];
            ITeam bottomTeamA = _divisionATeams[0];
            initializeSeries(topTeamA, bottomTeamA, LowerTierStage.Division, LowerTierSeriesType.DivisionA, 3, date);
            ITeam topTeamB = _divisionBTeams[1];
            ITeam bottomTeamB = _divisionBTeams[0];
            initializeSeries(topTeamB, bottomTeamB, LowerTierStage.Division, LowerTierSeriesType.DivisionB, 3, date);

            if (ContainsUserTeam(new ITeam[] { topTeamA, bottomTeamA, topTeamB, bottomTeamB }))
                BestUserPlayoffStage = LowerTierStage.Division;

        }
        
        private void initializeLeagueStage(BallGameDate date)
        {
            // Reads the winners of the finished division series; this runs only when both division
            // series are over.
            ITeam topTeam = SeriesInPlayOff[LowerTierSeriesType.DivisionA].Winner;
            ITeam bottomTeam = SeriesInPlayOff[LowerTierSeriesType.DivisionB].Winner;
            // Because of the parameter order of initializeSeries, Initialize receives the Division
            // B winner first.
            initializeSeries(topTeam, bottomTeam, LowerTierStage.League, LowerTierSeriesType.League, 4, date);

            if (ContainsUserTeam(new ITeam[] { topTeam, bottomTeam }))
                BestUserPlayoffStage = LowerTierStage.League;
        }
        
        private bool stageIsOver(LowerTierStage stage)
        {
            // True when no series of this stage is unfinished, and also when there is no series of
            // that stage at all.
            return SeriesInPlayOff.Values.Where(series => series.Stage == stage && !series.IsFinished()).Count() == 0;
        }
        
        public void SaveToFile(string pathToFile)
        {
            
            /* Creating the stage lower tier element */
            XAttribute stageAttribute = new XAttribute("stage", CurrentStage.ToString());
            
            // Series are written in the dictionary's enumeration order; LoadFromFile finds each
            // one by its Series key, so the order does not matter.
            XElement[] seriesElements = new XElement[SeriesInPlayOff.Keys.Count];
            int i = 0;
            foreach(LowerTierGameSeries series in SeriesInPlayOff.Values)
            {
                seriesElements[i] = series.ToElement("Series");
                i++;
            }
            XElement[] american_teams_elements = new XElement[_divisionATeams.Count()];
            XElement[] national_teams_elements = new XElement[_divisionBTeams.Count()];
            
            i = 0;
            foreach(var team in _divisionATeams)
            {
                american_teams_elements[i] = new XElement("Team", team.Id);
                i++;
            }
            i = 0;
            foreach(var team in _divisionBTeams)
            {
                national_teams_elements[i] = new XElement("Team", team.Id);
                i++;
            }
            
            /* Creating the whole document */
            XDocument xDocument = getTemplateDocument();
            XElement playOffElement = (xDocument.Element(CYVERA_ROOT_XML)).Element("PlayOffs");
            
            /* Adding all the childs to the PlayOff element */
            playOffElement.Add(stageAttribute);
            // Division A teams are written before Division B teams, but LoadFromFile splits them
            // by franchise league and not by position.
            playOffElement.Add(american_teams_elements);
            playOffElement.Add(national_teams_elements);
            playOffElement.Add(seriesElements);
            
            /* Saving the documen to a file */
            xDocument.Save(pathToFile);
        }

        public List<IBallGame> GetBallGamesByDate(BallGameDate date)
        {
            // Matches by date equality; the list is empty on a day with no playoff game.
            return _allGames.Where(game => game.Date.Equals(date)).ToList();
        }

        public List<IBallGame> GetBallGamesByTeam(ITeam team)
        {
            // Matches teams by Id rather than by reference.
            return _allGames.Where(game => game.HomeclubTeam.Id == team.Id || game.VisitorTeam.Id == team.Id).ToList();
        }
        
        public void ProcessState()
        {
            LowerTierStage nextState;
            // Only finished series of the current stage are cleaned; their unplayed games stay in
            // the series but leave _allGames.
            LowerTierGameSeries[] seriesOfThisStage = SeriesInPlayOff.Values.Where(series => series.IsFinished() && series.Stage == CurrentStage).ToArray();
            foreach(LowerTierGameSeries series in seriesOfThisStage)
            {
                IBallGame[] gameToRemove = series.GetGames().Where(game => game.Status == BallGameStatus.Scheduled && _allGames.Contains(game)).ToArray();
                foreach(BallGame game in gameToRemove)
                {
                    _allGames.Remove(game);
                }
            }

            // League is the last stage, so once it ends nothing more is opened.
            if (stageIsOver(CurrentStage) && CurrentStage != LowerTierStage.League)
            {
                // Takes the next value of the enum; initializeStage runs before CurrentStage
                // changes, so the new games are in _allGames when StageHasJustFinished is
                // computed.
                nextState = (LowerTierStage)((int)CurrentStage + 1);
                initializeStage(nextState);
                CurrentStage = nextState;
                StageHasJustFinished = _allGames
                    .Where(game => game.Status == BallGameStatus.Scheduled && 
                        (game.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team || game.VisitorTeam == CYVERAGameState.Instance.HumanPlayer.Team))
                    .Select(game=>game.Id).ToArray().Length > 0;
            }
        }
        
        public bool PlayoffsAreOver()
        {
            // Checks for the key first, so the result is false after Reset instead of throwing.
            return SeriesInPlayOff.ContainsKey(LowerTierSeriesType.League) && SeriesInPlayOff[LowerTierSeriesType.League].IsFinished();
        }

        public ITeam Champion()
        {
            if (PlayoffsAreOver())
            {
                return SeriesInPlayOff[LowerTierSeriesType.League].Winner;
            }
            return null;
        }
        
        public IBallGame[] GetDisplayGames()
        {
            // Pairs each game with its series and keeps games from finished series or from the
            // current stage that are still in _allGames. Games of a later stage that has not
            // opened yet, and unplayed games of a decided series, are not shown.
            IBallGame[] displayGames = SeriesInPlayOff.Values
                .SelectMany(series => series.GetGames(), (series, game) => new {series, game})
                .Where(a=>(a.series.IsFinished() || a.series.Stage == CurrentStage) && _allGames.Contains(a.game)).Select(a=>a.game).ToArray();
            return displayGames;
        }
    }
}
