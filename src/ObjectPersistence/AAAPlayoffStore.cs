/*
 * Runs a AAA playoff bracket of seven series over three stages. The TeamStore constructor picks
 * four international and four American seeds and schedules the division round. When ProcessState
 * is called, it drops unplayed games of decided series and opens the league round, then the
 * championship round, once every series of the current stage is finished. SeriesInPlayOff, keyed
 * by series type, holds the bracket, and _allGames is the game list handed to callers; every stage
 * method reads or fills both. SaveToFile and LoadFromFile round-trip the stage, seed ids and
 * series through XML, and loading rebuilds _allGames with the same pruning rule ProcessState
 * applies.
 */
namespace ObjectPersistence
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// This class stores minor league playoff data
    /// </summary>
    public class AAAPlayoffStore
    {
        public static string[] StageStrings = new string[] { "Division Series", "League Series", "Championship Series" };

        /// <summary>
        /// Name of the root element that getTemplateDocument writes and LoadFromFile navigates;
        /// both must agree or loading cannot reach the AAAPlayOffs element.
        /// </summary>
        private static readonly string CYVERA_ROOT_XML = "CYVERA";
        /// <summary>
        /// ProcessState advances this by adding one to the enum value, so AAAStage must list
        /// Division, League and Championship as consecutive values in that order.
        /// </summary>
        public AAAStage CurrentStage;

        /// <summary>
        /// initializeSeries and the league and championship initializers index this by key, so
        /// every series type they use must have been added first, either by the TeamStore
        /// constructor or by LoadFromFile.
        /// </summary>
        public Dictionary<AAASeriesType, AAAGameSeries> SeriesInPlayOff = new Dictionary<AAASeriesType, AAAGameSeries>(9);
        private BallGameDate previousSeriesFinishedDate;
        /// <summary>
        /// initializeSeries appends each new series' games here, and ProcessState removes
        /// still-scheduled games of series that are already finished. It stays null after the
        /// parameterless constructor until LoadFromFile runs.
        /// </summary>
        private List<IBallGame> _allGames;
        /// <summary>
        /// Holds one winner per international division in the order divisions were found, with the
        /// wildcard appended last; initializeDivisionStage reads indices 0 to 3, so at least four
        /// entries are required.
        /// </summary>
        public List<ITeam> _internationalTeams;
        /// <summary>
        /// Holds one winner per non-international division; initializeDivisionStage reads indices 0
        /// to 3, so four are required, and a forced user team replaces index 0.
        /// </summary>
        public List<ITeam> _americanTeams;

        /// <summary>
        /// Each stage initializer raises this when the user team is among that stage's teams, so it
        /// records the furthest round the user was scheduled into.
        /// </summary>
        public PlayOffStage  BestUserPlayoffStage {get;set;}

        /// <summary>
        /// Set only when ProcessState advances a stage; between advances it keeps its earlier
        /// value.
        /// </summary>
        public bool StageHasJustFinished;

        public Tier Tier;

        public string League;

        /// <summary>
        /// Leaves SeriesInPlayOff empty and _allGames null, so LoadFromFile must run before any
        /// game query or ProcessState.
        /// </summary>
        public AAAPlayoffStore()
        {

        }

        /// <summary>
        ///  Creates playoff. Initialize playoff structure
        /// </summary>
        /// <param name="store"></param>
        public AAAPlayoffStore(TeamStore store)
        {
            // All seven series are registered before any team is chosen, because the stage
            // initializers fill them in place by key. The third argument is 3 for the four
            // division series and 4 for the league and championship series, the same values the
            // initializers later pass as winsNeeded.
            this.SeriesInPlayOff.Add(AAASeriesType.InternationalDivisionA, new AAAGameSeries(AAAStage.Division, AAASeriesType.InternationalDivisionA, 3));
            this.SeriesInPlayOff.Add(AAASeriesType.InternationalDivisionB, new AAAGameSeries(AAAStage.Division, AAASeriesType.InternationalDivisionB, 3));
            this.SeriesInPlayOff.Add(AAASeriesType.AmericanDivisionA, new AAAGameSeries(AAAStage.Division, AAASeriesType.AmericanDivisionA, 3));
            this.SeriesInPlayOff.Add(AAASeriesType.AmericanDivisionB, new AAAGameSeries(AAAStage.Division, AAASeriesType.AmericanDivisionB, 3));

            this.SeriesInPlayOff.Add(AAASeriesType.AmericanLeague, new AAAGameSeries(AAAStage.League, AAASeriesType.AmericanLeague, 4));
            this.SeriesInPlayOff.Add(AAASeriesType.InternationalLeague, new AAAGameSeries(AAAStage.League, AAASeriesType.InternationalLeague, 4));

            this.SeriesInPlayOff.Add(AAASeriesType.Championship, new AAAGameSeries(AAAStage.Championship, AAASeriesType.Championship, 4));
            // Must exist before initializeStage, which appends the division games to it.
            _allGames = new List<IBallGame>();

            CurrentStage = AAAStage.Division;
            BestUserPlayoffStage = PlayOffStage.Division;


            // Seeds must be chosen before the division round, which indexes both team lists.
            choosePlayOffTeams(store);

            initializeStage(AAAStage.Division);
        }


        /// <summary>
        /// Only the series are cleared; games, seeds and CurrentStage stay. Afterwards
        /// PlayoffsAreOver is false, Champion is null, and stageIsOver is true for every stage
        /// because no series remain.
        /// </summary>
        public void Reset()
        {
            SeriesInPlayOff.Clear();
        }



        /// <summary>
        /// Sort teams by wins DESC
        /// </summary>
        /// <param name="teamA"></param>
        /// <param name="teamB"></param>
        /// <returns></returns>
        private int compareWinStatsDescending(ITeam teamA, ITeam teamB)
        {
            // A negative result puts teamA first, so List.Sort orders teams by wins descending:
            // with 80 and 72 wins this returns -1 and teamA precedes teamB. Equal wins return 0,
            // and because List.Sort is unstable, tied teams come out in no fixed order, which is
            // what settles ties for a division title or the wildcard.
            var winsA = teamA.GetStat(TeamStatType.Wins).Value;
            var winsB = teamB.GetStat(TeamStatType.Wins).Value;

            if (winsA == winsB)
            {
                return 0;
            }

            if (winsA < winsB)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }



        /// <summary>
        /// Choose the best team of each division in the international and the american league,
        /// plus the international team with the most wins among the rest.
        /// </summary>
        /// <param name="store"></param>
        public void choosePlayOffTeams(TeamStore store)
        {
            // seeding international Leagues
            var teamIntentionalDifferentDivisions = store.GetTeams()
                    .Where(team => team.TeamTier == Tier.AAA && team.League.ToUpper() == "INTERNATIONAL")
                    .Select(team => team.DivisionEnum)
                    .Distinct()
                    .ToArray();

            // The capacity is only a hint; the list ends with one entry per international division
            // plus the wildcard.
            _internationalTeams = new List<ITeam>(4);


            // Each division value was taken from an existing team, so the filtered list is never
            // empty and index 0 after sorting is that division's win leader.
            foreach (var div in teamIntentionalDifferentDivisions)
            {
                //get all teams of the division
                var allTeamsForDivision = store.GetTeams()
                    .Where(team => team.TeamTier == Tier.AAA && team.League.ToUpper() == "INTERNATIONAL" && team.DivisionEnum == div).ToList();

                //sort by wins
                allTeamsForDivision.Sort(compareWinStatsDescending);

                _internationalTeams.Add(allTeamsForDivision[0]);

            }




            // Any AAA team whose league, in any letter case, is not INTERNATIONAL counts as
            // American.
            var teamAmericanDifferentDivisions = store.GetTeams()
                    .Where(team => team.TeamTier == Tier.AAA && team.League.ToUpper() != "INTERNATIONAL")
                    .Select(team => team.DivisionEnum)
                    .Distinct()
                    .ToArray();

            _americanTeams = new List<ITeam>(4);


            foreach (var div in teamAmericanDifferentDivisions)
            {
                //get all teams of the division
                var allTeamsForDivision = store.GetTeams()
                    .Where(team => team.TeamTier == Tier.AAA && team.League.ToUpper() != "INTERNATIONAL" && team.DivisionEnum == div).ToList();

                //sort by wins
                allTeamsForDivision.Sort(compareWinStatsDescending);

                _americanTeams.Add(allTeamsForDivision[0]);

            }

            //find that last teams witch has the best winning stats
            var allIntentionalTeams = store.GetTeams()
                .Where(team => team.TeamTier == Tier.AAA && team.League.ToUpper() == "INTERNATIONAL" && !_internationalTeams.Contains(team)).ToList();

            allIntentionalTeams.Sort(this.compareWinStatsDescending);

            // Appended after the division winners, so the wildcard is the last international seed;
            // indexing throws ArgumentOutOfRangeException when every international team already
            // won its division.
            _internationalTeams.Add(allIntentionalTeams[0]);
           // With forcing on and the user's AAA team absent from both lists, that team takes the
           // first American seed whatever its own league is, displacing that division winner; this
           // needs _americanTeams to hold at least one entry.
           if (PlayoffStore.ForceUserTeamToPlayoffs)
           {
               if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.AAA && !_americanTeams.Contains(CYVERAGameState.Instance.HumanPlayer.Team) 
            && !_internationalTeams.Contains(CYVERAGameState.Instance.HumanPlayer.Team))
                _americanTeams[0] = CYVERAGameState.Instance.HumanPlayer.Team;
           }
        }

        /// <summary>
        /// check if all series has ended then start next round (current round++)
        /// </summary>
        public void ProcessState()
        {
            // A finished series of the current stage can still list scheduled games; removing them
            // from _allGames keeps them out of GetDisplayGames and the game queries.
            var finishedSeries = this.SeriesInPlayOff.Values.Where(series => (series.IsFinished() && series.Stage == this.CurrentStage))
                .ToArray();

            foreach (var series in finishedSeries)
            {
                var games = series.GetGames().Where(game => game.Status == BallGameStatus.Scheduled && this._allGames.Contains(game))
                    .ToArray();

                foreach (var game in games)
                {
                    this._allGames.Remove(game);
                }
            }

            // Advances only when every series of the stage is finished, and never past the
            // championship; for example, Division + 1 gives League.
            if (this.stageIsOver(this.CurrentStage) && this.CurrentStage != AAAStage.Championship)
            {
                var nextRound = this.CurrentStage + 1;

                this.initializeStage(nextRound);

                this.CurrentStage = nextRound;
                // True when the user team has a scheduled game left in _allGames, which after the
                // pruning above can only be a game of the newly opened stage.
                this.StageHasJustFinished = this._allGames
                    .Where(game => game.Status == BallGameStatus.Scheduled && (game.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team || game.VisitorTeam == CYVERAGameState.Instance.HumanPlayer.Team))
                    .Select(game => game.Id)
                    .ToArray().Length > 0;
            }
        }

        /// <summary>
        /// == on an interface type compares references, so another ITeam instance with the same Id
        /// does not match, unlike GetBallGamesByTeam, which compares Ids.
        /// </summary>
        private bool ContainsUserTeam(ITeam[] teams)
        {
            for (int i = 0; i < teams.Length; i++)
            {
                if (teams[i] == CYVERAGameState.Instance.HumanPlayer.Team)
                {
                    return true;
                }
            }

            return false;
        }

        public PlayoffResult GetUserPlayoffResult()
        {
            // Missed when no game in _allGames involves the user team by Id. Champion stays null
            // until the championship series is finished, so until then a user team with games is
            // reported as Eliminated even if it is still playing, and only a finished champion
            // gets Won.
            var teamsGame = this.GetBallGamesByTeam(CYVERAGameState.Instance.HumanPlayer.Team);

            if (teamsGame == null || teamsGame.Count == 0)
            {
                return PlayoffResult.Missed;
            }

            if (CYVERAGameState.Instance.HumanPlayer.Team == this.Champion())
            {
                return PlayoffResult.Won;
            }

            return PlayoffResult.Eliminated;
        }

        /// <summary>
        /// Load data from XML file
        /// </summary>
        /// <param name="pathToFile"></param>
        /// <param name="store"></param>
        public void LoadFromFile(string pathToFile, TeamStore store)
        {
            // load data from here
            this._allGames = new List<IBallGame>();
            // A missing CYVERA or AAAPlayOffs element or stage attribute makes the following
            // Element or Value calls throw NullReferenceException.
            var playOffXmlFile = XDocument.Load(pathToFile);

            var aaaPlayOffs = playOffXmlFile.Element(CYVERA_ROOT_XML).Element("AAAPlayOffs");

            var XTeams = aaaPlayOffs.Elements("Team").ToArray();
            var XSeries = aaaPlayOffs.Elements("Series").ToArray();

            // Parsed ignoring case, so the names SaveToFile writes with ToString load back; an
            // unknown name throws.
            this.CurrentStage = (AAAStage)System.Enum.Parse(typeof(AAAStage), aaaPlayOffs.Attribute("stage").Value, true);
            // Halving the team count is only a capacity hint; the loop below decides which list
            // each team joins.
            this._americanTeams = new List<ITeam>(XTeams.Length / 2);
            this._internationalTeams = new List<ITeam>(XTeams.Length / 2);
            foreach (var XTeam in XTeams)
            {
                // Each Team element holds a team id, and the list it joins depends on its
                // franchise's league, not on the block it was saved in, so a forced user team
                // saved as an American seed can reload into the international list.
                var team = store.GetTeamById(System.Convert.ToInt32(XTeam.Value));

                if (team.TeamFranchise.League.ToString().ToUpper() == "AMERICAN")
                {
                    this._americanTeams.Add(team);
                }
                else
                {
                    this._internationalTeams.Add(team);
                }
            }


            foreach (var XSerie in XSeries)
            {
                var series = new AAAGameSeries(XSerie, store);
                // Assigning through the indexer replaces any existing entry of the same type, so a
                // repeated Series element does not throw; series types absent from the file keep
                // whatever entry was already there.
                this.SeriesInPlayOff[series.Series] = series;

                // Follows the rule ProcessState applies: an unfinished series contributes all its
                // games, and a finished one only games whose status is not Scheduled.
                if (!series.IsFinished())
                {
                    foreach (var game in series.GetGames())
                    {
                        this._allGames.Add(game);
                    }
                }
                else
                {

                    foreach (var game in series.GetGames())
                    {
                        if (game.Status != BallGameStatus.Scheduled)
                        {
                            this._allGames.Add(game);
                        }
                    }
                }
            }
        }

        public void SaveToFile(string pathToFile)
        {
            // Writes the stage name, seed ids and every series into a fresh template, then saves
            // it to pathToFile.
            var stageAttribute = new XAttribute("stage", this.CurrentStage.ToString());

            // The array is filled in dictionary order, which does not matter because LoadFromFile
            // keys each series by its own type.
            var series = new XElement[this.SeriesInPlayOff.Keys.Count];
            var i = 0;
            foreach (var serie in this.SeriesInPlayOff.Values)
            {
                series[i] = serie.ToElement("Series");
                i++;
            }
            var americanteams = new XElement[this._americanTeams.Count()];
            var internationalTeams = new XElement[this._internationalTeams.Count()];

            i = 0;
            foreach (var team in _americanTeams)
            {
                americanteams[i] = new XElement("Team", team.Id);
                i++;
            }

            i = 0;
            foreach (var team in _internationalTeams)
            {
                internationalTeams[i] = new XElement("Team", team.Id);
                i++;
            }

            var doc = getTemplateDocument();

            var playOffXML = doc.Element(CYVERA_ROOT_XML).Element("AAAPlayOffs");
            playOffXML.Add(stageAttribute);
            // XContainer.Add flattens arrays, so each Team and Series element becomes its own
            // child of AAAPlayOffs.
            playOffXML.Add(americanteams);
            playOffXML.Add(internationalTeams);
            playOffXML.Add(series);

            doc.Save(pathToFile);

        }

        private static XDocument getTemplateDocument()
        {
            // A new document is built for each save, so content from an earlier save never carries
            // over.
            return new XDocument(
                                    new XDeclaration("1.0", "utf-8", "yes"),
                                    new XComment("Playoff storage"),
                                    new XElement(CYVERA_ROOT_XML, new XElement("AAAPlayOffs"))

                                );
        }

        private bool stageIsOver(AAAStage stage)
        {
            // True when no series of the stage is unfinished, including when the dictionary holds
            // none of that stage, as after Reset.
            return this.SeriesInPlayOff.Values
                .Where(series => series.Stage == stage && !series.IsFinished()).Count() == 0;
        }

        private void initializeSeries(ITeam bottomTeam, ITeam topTeam, AAAStage stage, AAASeriesType seriesType, int winsNeeded, BallGameDate beginDate)
        {
            // Callers pass the bottom team first but Initialize receives topTeam first, so the
            // argument order at each call decides which team the series lists first.
            this.SeriesInPlayOff[seriesType].Initialize(topTeam, bottomTeam, beginDate);

            this._allGames.AddRange(this.SeriesInPlayOff[seriesType].GetGames());
        }

        /// <summary>
        /// Start new stage based on the gamestate
        /// </summary>
        /// <param name="stage"></param>
        private void initializeStage(AAAStage stage)
        {
            var beginDate = new BallGameDate(CYVERAGameState.Instance.CurrentDate);

            //start playoff in 1 day
            beginDate.Advance();

            // A stage value other than these three schedules nothing.
            switch (stage)
            {
                case AAAStage.Division:
                    {
                        initializeDivisionStage(beginDate);
                        break;
                    }
                case AAAStage.League:
                    {
                        initializeLeagueStage(beginDate);
                        break;
                    }
                case AAAStage.Championship:
                    {
                        initializeChampionshipStage(beginDate);
                        break;
                    }
            }
        }

        private void initializeDivisionStage(BallGameDate date)
        {

            // With three international divisions, index 3 is the wildcard and meets index 0;
            // Initialize receives index 0 first.
            var bottomTeamIntA = this._internationalTeams[3];//last team
            var topTeamIntA = this._internationalTeams[0];    //first team

            this.initializeSeries(bottomTeamIntA, topTeamIntA, AAAStage.Division, AAASeriesType.InternationalDivisionA, 3, date);


            // initializeSeries takes the bottom team first, so index 2 fills the bottom slot and
            // Initialize receives index 1 first; the American series below follow the same
            // pattern, pairing seeds 0 with 1 and 2 with 3, lower index first.
            var topTeamIntB = this._internationalTeams[2];
            var bottomTeamIntB = this._internationalTeams[1];

            this.initializeSeries(topTeamIntB, bottomTeamIntB, AAAStage.Division, AAASeriesType.InternationalDivisionB, 3, date);


            var topTeamAMerDivision = this._americanTeams[1];
            var bottomTeamAMerDivision = this._americanTeams[0];

            this.initializeSeries(topTeamAMerDivision, bottomTeamAMerDivision, AAAStage.Division, AAASeriesType.AmericanDivisionA, 3, date);


            var topTeamAMerDivisionB = this._americanTeams[3];
            var bottomTeamAMerDivisionB = this._americanTeams[2];

            this.initializeSeries(topTeamAMerDivisionB, bottomTeamAMerDivisionB, AAAStage.Division, AAASeriesType.AmericanDivisionB, 3, date);


            // Compares by reference against all eight seeds of the division round.
            if(ContainsUserTeam(new ITeam[] {bottomTeamIntA, topTeamIntA, topTeamIntB, bottomTeamIntB, topTeamAMerDivision, bottomTeamAMerDivision, topTeamAMerDivisionB, bottomTeamAMerDivisionB}))
            {
                this.BestUserPlayoffStage = PlayOffStage.Division;
            }
        }

        private void initializeLeagueStage(BallGameDate date)
        {

            //find team witch wone international A division
            var bottomTeamIntA = this.SeriesInPlayOff[AAASeriesType.InternationalDivisionB].Winner;//last team
            var topTeamIntA = this.SeriesInPlayOff[AAASeriesType.InternationalDivisionA].Winner;    //first team

            // In each league the division A winner meets the division B winner, and Initialize
            // receives the A winner first.
            this.initializeSeries(bottomTeamIntA, topTeamIntA, AAAStage.League, AAASeriesType.InternationalLeague, 4, date);

            var bottomTeamAmer = this.SeriesInPlayOff[AAASeriesType.AmericanDivisionB].Winner;//last team
            var topTeamAmer = this.SeriesInPlayOff[AAASeriesType.AmericanDivisionA].Winner;    //first team

             this.initializeSeries(bottomTeamAmer, topTeamAmer, AAAStage.League, AAASeriesType.AmericanLeague, 4, date);


            if (ContainsUserTeam(new ITeam[] {bottomTeamIntA, topTeamIntA, bottomTeamAmer, topTeamAmer}))
            {
                BestUserPlayoffStage = PlayOffStage.League;
            }
        }

        private void initializeChampionshipStage(BallGameDate date)
        {
            //find team witch wone A league
            var teamIntA = this.SeriesInPlayOff[AAASeriesType.InternationalLeague].Winner;
            var teamAmer = this.SeriesInPlayOff[AAASeriesType.AmericanLeague].Winner;

            // Initialize receives the international league winner first and the American winner
            // second; if the user team is either one, it is recorded as reaching
            // PlayOffStage.World.
            this.initializeSeries(teamAmer, teamIntA, AAAStage.Championship, AAASeriesType.Championship, 4, date);

            if (ContainsUserTeam(new ITeam[] {teamIntA, teamAmer}))
            {
                BestUserPlayoffStage = PlayOffStage.World;
            }
        }


        public List<IBallGame> GetBallGames()
        {
            // Returns the live list rather than a copy, so a caller that adds or removes games
            // changes what ProcessState, the queries and GetDisplayGames see.
            return this._allGames;
        }

        public List<IBallGame> GetBallGamesByDate(BallGameDate date)
        {
            // Builds a new list on each call, matching dates with BallGameDate.Equals.
            return this._allGames.Where(game => game.Date.Equals(date)).ToList();
        }

        public List<IBallGame> GetBallGamesByTeam(ITeam team)
        {
            // Matches teams by Id, so a different instance of the same team still counts.
            return this._allGames.Where(game => game.HomeclubTeam.Id == team.Id || game.VisitorTeam.Id == team.Id).ToList();
        }
        public bool PlayoffsAreOver()
        {
            // ContainsKey makes this false instead of throwing when the dictionary is empty, as
            // after Reset or the parameterless constructor.
            return this.SeriesInPlayOff.ContainsKey(AAASeriesType.Championship) &&
                   this.SeriesInPlayOff[AAASeriesType.Championship].IsFinished();
        }
        public ITeam Champion()
        {
            if (this.PlayoffsAreOver())
            {
                return this.SeriesInPlayOff[AAASeriesType.Championship].Winner;
            }

            return null;
        }

        public IBallGame[] GetDisplayGames()
        {
            // The filter reduces to series whose stage is CurrentStage, and a game is kept only
            // while it is still in _allGames, so scheduled games pruned from finished series are
            // left out and played ones stay.
            return
                this.SeriesInPlayOff.Values.SelectMany(series => series.GetGames(), (series, game) => new { series, game })
                    .Where(
                        a => (a.series.IsFinished() || a.series.Stage == this.CurrentStage) && a.series.Stage == this.CurrentStage &&
                             this._allGames.Contains(a.game))
                    .Select(a => a.game)
                    .ToArray();
        }
    }
}
