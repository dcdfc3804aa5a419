/*
 * Runs a four-stage playoff bracket, Wildcard, Division, League and World, over nine series keyed
 * by SeriesType. The TeamStore constructor picks five seeded teams per league with a chain of
 * tie-break comparers and then schedules the wildcard series. ProcessState is then called
 * repeatedly: it removes leftover scheduled games of finished series and, once every series of the
 * current stage is finished, builds the next stage from the winners. The _allGames list is the
 * state shared by the game queries, the display filter and the human-team checks. LoadFromFile and
 * SaveToFile round-trip the stage, the seeded team ids and each series under a CYVERA/PlayOffs XML
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MoreLinq;

namespace ObjectPersistence
{
    public class PlayoffStore
    {
        /// <summary>
        /// When set, choosePlayOffTeams inserts a qualifying human team at index 0 of its league
        /// list. That gives the list six entries and shifts every other seed down by one.
        /// </summary>
        public static readonly bool ForceUserTeamToPlayoffs = false;
        /// <summary>
        /// This static initializer runs once, when the type is first used, so the strings reflect
        /// the language active at that moment.
        /// </summary>
        public static string[] StageStrings = new string[]
        {
            Language.Get("SeriesName_Wildcard"),
            Language.Get("SeriesName_Division"),
            Language.Get("SeriesName_League"),
            Language.Get("SeriesName_World")
        };
        /// <summary>
        /// One Random is shared by every instance for the tie-break coin flips, so results are not
        /// reproducible between runs.
        /// </summary>
        private static readonly Random coinFlipRandom = new Random();
        private static readonly string CYVERA_ROOT_XML = "CYVERA";
        /// <summary>
        /// Capacity 9 matches the nine series added by the TeamStore constructor, and each
        /// SeriesType key holds exactly one series.
        /// </summary>
        public Dictionary<SeriesType, GameSeries> SeriesInPlayOff = new Dictionary<SeriesType, GameSeries>(9); //max 9 groups of games

        /// <summary>
        /// Reset sets this before clearing the series, so the champion stays readable after
        /// Champion() would return null.
        /// </summary>
        public ITeam CachedChampionTeam { get; private set; }

        /// <summary>
        /// Set by the constructor and by LoadFromFile, and advanced one step at a time by
        /// ProcessState.
        /// </summary>
        public PlayOffStage CurrentStage;

        public PlayOffStage BestUserPlayoffStage { get; set; }


        /// <summary>
        /// Recomputed each time ProcessState advances a stage: it is true when the human team has a
        /// scheduled game among the games held after the new stage is set up. Nothing here resets
        /// it between advances.
        /// </summary>
        public bool StageHasJustFinished;


        /// <summary>
        /// Holds every game this store exposes: games are added when a series is initialized or
        /// loaded, and leftover scheduled games of finished series are removed.
        /// </summary>
        private List<IBallGame> _allGames = new List<IBallGame>();

        private BallGameDate previousSeriesFinishedDate;

        /// <summary>
        /// Seed order per league: indices 0 to 2 are the division winners sorted best-first, and
        /// indices 3 and 4 are the two best second-place teams. The wildcard stage reads the last
        /// two entries and the division stage reads indices 0 to 2.
        /// </summary>
        private List<ITeam> _americanTeams;
        private List<ITeam> _nationalTeams;

        /// <summary>
        /// Leaves the series dictionary empty and both team lists null, so LoadFromFile must run
        /// before SaveToFile or any stage setup.
        /// </summary>
        public PlayoffStore()
        {
        }

        /// <summary>
        /// Each SeriesType gets one GameSeries bound to its stage. The numeric argument is 1 for
        /// wildcard, 3 for division and 4 for league and world series, the same values later passed
        /// to initializeSeries as winsNeeded.
        /// </summary>
        public PlayoffStore(TeamStore store)
        {
            SeriesInPlayOff.Add(SeriesType.AmericanWildCard, new GameSeries(PlayOffStage.Wildcard, SeriesType.AmericanWildCard, 1));
            SeriesInPlayOff.Add(SeriesType.NationalWildCard, new GameSeries(PlayOffStage.Wildcard, SeriesType.NationalWildCard, 1));
            SeriesInPlayOff.Add(SeriesType.AmericanDivisionTop, new GameSeries(PlayOffStage.Division, SeriesType.AmericanDivisionTop, 3));
            SeriesInPlayOff.Add(SeriesType.AmericanDivisionBottom, new GameSeries(PlayOffStage.Division, SeriesType.AmericanDivisionBottom, 3));
            SeriesInPlayOff.Add(SeriesType.NationalDivisionTop, new GameSeries(PlayOffStage.Division, SeriesType.NationalDivisionTop, 3));
            SeriesInPlayOff.Add(SeriesType.NationalDivisionBottom, new GameSeries(PlayOffStage.Division, SeriesType.NationalDivisionBottom, 3));
            SeriesInPlayOff.Add(SeriesType.AmericanLeague, new GameSeries(PlayOffStage.League, SeriesType.AmericanLeague, 4));
            SeriesInPlayOff.Add(SeriesType.NationaLeague, new GameSeries(PlayOffStage.League, SeriesType.NationaLeague, 4));
            SeriesInPlayOff.Add(SeriesType.WorldSeries, new GameSeries(PlayOffStage.World, SeriesType.WorldSeries, 4));
            _allGames = new List<IBallGame>();
            CurrentStage = PlayOffStage.Wildcard;

            BestUserPlayoffStage = PlayOffStage.Wildcard;


            // Must come before initializeStage, because the wildcard setup indexes into the league
            // lists filled here.
            choosePlayOffTeams(store);

            initializeStage(PlayOffStage.Wildcard);
        }

        public static string GetSeriesTitle(Tier tier, PlayOffStage playoffStage)
        {
            // Titles are built from the human player's own league and division, whatever the tier.
            // A stage value not matched by the switch returns this empty string.
            string Title = string.Empty;
            string league = CYVERAGameState.Instance.HumanPlayer.Team.League;
            string division = CYVERAGameState.Instance.HumanPlayer.Team.Division;
            switch (playoffStage)
            {
                case PlayOffStage.Wildcard:
                    Title = league + " " + Language.Get("SeriesName_Wildcard");
                    break;
                case PlayOffStage.Division:
                    Title = league + " " + division + " " + Language.Get("SeriesName_Division");
                    break;
                case PlayOffStage.League:
                    Title = league + " " + Language.Get("SeriesName_League");
                    break;
                case PlayOffStage.World:
                    // Only the World stage varies by tier: the three listed minor tiers get fixed
                    // English titles, and every other tier gets the localized world series name.
                    if (tier == Tier.A_Advanced)
                    {
                        Title = "A-Advanced Championship Series";
                    }
                    else if (tier == Tier.AA)
                    {
                        Title = "AA Championship Series";
                    }
                    else if (tier == Tier.AAA)
                    {
                        Title = "AAA Championship Series";
                    }
                    else
                    {
                        Title = Language.Get("SeriesName_World");
                    }
                    break;
            }

            return Title;
        }

        //game comparators

        private int SecondHalfOfIntraLeague(ITeam team)
        {
            // The game at index count/2 marks the split. With 162 games that is index 81. Because
            // the later filter uses GreaterThan, games on the same date as the midpoint are not
            // counted. A team with no games makes ToArray()[0] throw.
            IBallGame midGame = team.GetBallGames().Skip(team.GetBallGames().Count() / 2).ToArray()[0];
            // Counts finished wins after the midpoint against opponents in the same league. League
            // names are compared case-insensitively through ToUpper.
            return
                team.GetBallGames()
                    .Where
                    (
                        game =>
                            game.Status == BallGameStatus.Finished
                            && GameSeries.winnerOf(game) == team
                            && game.Date.GreaterThan(midGame.Date)
                            && GameSeries.loserOf(game).TeamFranchise.League.ToUpper() == team.TeamFranchise.League.ToUpper()
                    )
                    .Count();
        }

        private int StandingInDivision(ITeam team)
        {
            // Counts finished wins against opponents that share both league and division, with
            // case-insensitive name comparison.
            return
                team.GetBallGames()
                    .Where
                    (
                        game =>
                            game.Status == BallGameStatus.Finished
                            && GameSeries.winnerOf(game) == team
                            && GameSeries.loserOf(game).TeamFranchise.League.ToUpper() == team.TeamFranchise.League.ToUpper()
                            && GameSeries.loserOf(game).Division.ToUpper() == team.Division.ToUpper()
                    )
                    .Count();
        }

        private int HumanHasPriority(ITeam team)
        {
            // Teams are compared by reference, so the human team scores 10 and all others score 0.
            if (team == CYVERAGameState.Instance.HumanPlayer.Team)
            {
                return 10;
            }
            return 0;
        }

        /// <summary>
        /// The team argument is not read. The result is 0 or 1 with equal chance.
        /// </summary>
        public int coinFlip(ITeam team)
        {
            return coinFlipRandom.Next(2);
        }

        //end game comparators

        public void Reset()
        {
            // Must run before Clear, because Champion() reads the WorldSeries entry from the
            // dictionary that is about to be emptied.
            CachedChampionTeam = Champion();

            SeriesInPlayOff.Clear();
        }

        /// <summary>
        /// Orders teams best-first by wins, then by second-half intra-league wins, then by human
        /// priority, then by a coin flip. For example, A with 90 wins and B with 88 yields -1, so A
        /// sorts ahead of B. Ties that survive the first three criteria are broken randomly and can
        /// come out differently on each comparison.
        /// </summary>
        private int compareDescending(ITeam teamA, ITeam teamB)
        {
            int compared = compareWinStatsDescending(teamA, teamB);

            if (compared == 0)
            {
                compared = compareSecondHalfOfIntraLeagueDescending(teamA, teamB);
                if (compared == 0)
                {
                    compared = compareHumanHasPriorityDescending(teamA, teamB);
                    if (compared == 0)
                    {
                        compared = compareCoinFlipDescending(teamA, teamB);
                    }
                }
            }
            return compared;
        }

        private int compareCoinFlipDescending(ITeam teamA, ITeam teamB)
        {
            int flipA = coinFlip(teamA);
            int flipB = coinFlip(teamB);
            if (flipA == flipB)
            {
                return 0;
            }
            // The team that flipped 1 sorts first. Equal flips, which happen half the time, return
            // 0 and leave the pair tied.
            return flipA < flipB ? 1 : -1;
        }

        private int compareHumanHasPriorityDescending(ITeam teamA, ITeam teamB)
        {
            int priorityA = HumanHasPriority(teamA);
            int priorityB = HumanHasPriority(teamB);
            if (priorityA == priorityB)
            {
                return 0;
            }
            // The human team, with priority 10, gets -1 when it is teamA and so sorts ahead of any
            // computer team.
            return priorityA < priorityB ? 1 : -1;
        }

        private int compareSecondHalfOfIntraLeagueDescending(ITeam teamA, ITeam teamB)
        {
            int secondhalfIntraA = SecondHalfOfIntraLeague(teamA);
            int secondhalfIntraB = SecondHalfOfIntraLeague(teamB);
            if (secondhalfIntraA == secondhalfIntraB)
            {
                return 0;
            }
            return secondhalfIntraA < secondhalfIntraB ? 1 : -1;
        }

        private int compareWinStatsDescending(ITeam teamA, ITeam teamB)
        {
            float winsA = teamA.GetStat(TeamStatType.Wins).Value;
            float winsB = teamB.GetStat(TeamStatType.Wins).Value;
            if (winsA == winsB)
            {
                return 0;
            }
            // Descending order: fewer wins for teamA returns 1, which places teamA after teamB.
            return winsA < winsB ? 1 : -1;
        }

        public PlayoffResult GetUserPlayoffResult()
        {
            // Membership is judged only from _allGames, so a human team that never received a
            // playoff game gets Missed.
            var userGames = GetBallGamesByTeam(CYVERAGameState.Instance.HumanPlayer.Team);
            if (userGames == null || userGames.Count == 0)
                return PlayoffResult.Missed;
            if (CYVERAGameState.Instance.HumanPlayer.Team == Champion())
                return PlayoffResult.Won;
            // Any human team that has playoff games but is not the finished world series winner
            // lands here, including while its own series is still being played.
            return PlayoffResult.Eliminated;
        }

        /// <summary>
        /// Only Tier.CYVERA teams qualify. They are split into six groups by franchise league and
        /// by the division of the franchise's MainTeam, and each group is sorted with
        /// compareDescending. Every group needs at least two teams, or the [1] lookups below throw.
        /// </summary>
        private void choosePlayOffTeams(TeamStore store)
        {
            ITeam[] teams = store.GetTeams().ToArray();

            var teamsEastA = teams.Where(team => team.TeamTier == Tier.CYVERA && team.TeamFranchise.League.ToUpper() == "AMERICAN" && team.TeamFranchise.MainTeam.Division.ToUpper() == "EAST").ToList();
            teamsEastA.Sort(compareDescending);

            var teamsCentralA = teams.Where(team => team.TeamTier == Tier.CYVERA && team.TeamFranchise.League.ToUpper() == "AMERICAN" && team.TeamFranchise.MainTeam.Division.ToUpper() == "CENTRAL").ToList();
            teamsCentralA.Sort(compareDescending);

            var teamsWestA = teams.Where(team => team.TeamTier == Tier.CYVERA && team.TeamFranchise.League.ToUpper() == "AMERICAN" && team.TeamFranchise.MainTeam.Division.ToUpper() == "WEST").ToList();
            teamsWestA.Sort(compareDescending);

            var teamsEastN = teams.Where(team => team.TeamTier == Tier.CYVERA && team.TeamFranchise.League.ToUpper() == "NATIONAL" && team.TeamFranchise.MainTeam.Division.ToUpper() == "EAST").ToList();
            teamsEastN.Sort(compareDescending);

            var teamsCentralN = teams.Where(team => team.TeamTier == Tier.CYVERA && team.TeamFranchise.League.ToUpper() == "NATIONAL" && team.TeamFranchise.MainTeam.Division.ToUpper() == "CENTRAL").ToList();
            teamsCentralN.Sort(compareDescending);

            var teamsWestN = teams.Where(team => team.TeamTier == Tier.CYVERA && team.TeamFranchise.League.ToUpper() == "NATIONAL" && team.TeamFranchise.MainTeam.Division.ToUpper() == "WEST").ToList();
            teamsWestN.Sort(compareDescending);

            // The three division leaders are re-sorted among themselves, and that order becomes
            // seeds 0 to 2.
            var ALDivisionWinners =
                new ITeam[] { teamsEastA[0], teamsCentralA[0], teamsWestA[0] }
                    .Select(team => team)
                    .ToList();
            ALDivisionWinners.Sort(compareDescending);

            var NLDivisionWinners =
                new ITeam[] { teamsEastN[0], teamsCentralN[0], teamsWestN[0] }
                    .Select(team => team)
                    .ToList();
            NLDivisionWinners.Sort(compareDescending);

            var bestSecondPlaceTeamsA =
                new ITeam[] { teamsEastA[1], teamsCentralA[1], teamsWestA[1] }
                    .Select(team => team)
                    .ToList();
            bestSecondPlaceTeamsA.Sort(compareDescending);

            var bestSecondPlaceTeamsN =
                new ITeam[] { teamsEastN[1], teamsCentralN[1], teamsWestN[1] }
                    .Select(team => team)
                    .ToList();
            bestSecondPlaceTeamsN.Sort(compareDescending);

            // The two best second-place teams are appended as indices 3 and 4. A third-place team
            // never qualifies, even with more wins than another division's runner-up.
            ALDivisionWinners.Add(bestSecondPlaceTeamsA[0]);
            ALDivisionWinners.Add(bestSecondPlaceTeamsA[1]);

            NLDivisionWinners.Add(bestSecondPlaceTeamsN[0]);
            NLDivisionWinners.Add(bestSecondPlaceTeamsN[1]);
            ITeam humanTeam = CYVERAGameState.Instance.HumanPlayer.Team;
            // The insertion happens only when the human team is top-tier and was not already
            // chosen for either league.
            if (ForceUserTeamToPlayoffs && humanTeam.TeamTier == Tier.CYVERA && !ALDivisionWinners.Contains(humanTeam) && !NLDivisionWinners.Contains(humanTeam))
            {
                if (humanTeam.League.ToUpper() == "NATIONAL")
                {
                    NLDivisionWinners.Insert(0, humanTeam);
                }
                else
                {
                    ALDivisionWinners.Insert(0, humanTeam);
                }
            }
            _americanTeams = ALDivisionWinners;
            _nationalTeams = NLDivisionWinners;
        }

        public void LoadFromFile(string pathToFile, TeamStore store)
        {
            // The game list is rebuilt from the file alone, discarding any games held before.
            _allGames = new List<IBallGame>();

            XDocument doc = XDocument.Load(pathToFile);
            XElement playOffs = doc.Element(CYVERA_ROOT_XML).Element("PlayOffs");

            XElement[] teams = playOffs.Elements("Team").ToArray();
            XElement[] series = playOffs.Elements("Series").ToArray();
            // Stage parsing ignores case. An unknown stage name makes Enum.Parse throw.
            CurrentStage = (PlayOffStage)Enum.Parse(typeof(PlayOffStage), playOffs.Attribute("stage").Value, true);

            // The capacity is only a size hint. Each team goes to the list matching its franchise
            // league.
            _americanTeams = new List<ITeam>(teams.Length / 2);
            _nationalTeams = new List<ITeam>(teams.Length / 2);

            foreach (XElement teamElement in teams)
            {
                // The element text must be an integer team id, or Convert.ToInt32 throws.
                ITeam resultTeam = store.GetTeamById(Convert.ToInt32(teamElement.Value));

                // Any league other than AMERICAN, whatever its case, goes to the national list.
                // Teams keep their file order, which is the seed order SaveToFile wrote.
                if (resultTeam.TeamFranchise.League.ToString().ToUpper() == "AMERICAN")
                {
                    _americanTeams.Add(resultTeam);
                }
                else
                {
                    _nationalTeams.Add(resultTeam);
                }
            }
            foreach (XElement seriesElement in series)
            {
                GameSeries gameSeries = new GameSeries(seriesElement, store);
                // The indexer replaces an existing entry or adds a new one, so loading into a
                // constructed store overwrites the constructor's series.
                SeriesInPlayOff[gameSeries.Series] = gameSeries;
                // Unfinished series keep all their games. Finished series drop their
                // still-scheduled games, matching what ProcessState removes during play.
                if (!gameSeries.IsFinished())
                {
                    foreach (IBallGame game in gameSeries.GetGames())
                    {
                        _allGames.Add(game);
                    }
                }
                else
                {
                    foreach (IBallGame game in gameSeries.GetGames())
                    {
                        if (game.Status == BallGameStatus.Scheduled)
                        {
                            continue;
                        }
                        _allGames.Add(game);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the stage attribute, the American team ids, then the national ids, then one
        /// Series element per series, into a fresh template. The target file is overwritten.
        /// </summary>
        public void SaveToFile(string pathToFile)
        {
            XAttribute stageAttribute = new XAttribute("stage", CurrentStage.ToString());

            // One slot per dictionary entry, filled in dictionary enumeration order.
            XElement[] seriesElements = new XElement[SeriesInPlayOff.Keys.Count];
            int i = 0;
            foreach (GameSeries series in SeriesInPlayOff.Values)
            {
                seriesElements[i] = series.ToElement("Series");
                i++;
            }

            XElement[] ALTeams = new XElement[_americanTeams.Count()];
            XElement[] NLTeams = new XElement[_nationalTeams.Count()];

            i = 0;
            foreach (ITeam team in _americanTeams)
            {
                ALTeams[i] = new XElement("Team", team.Id);
                i++;
            }
            i = 0;
            foreach (ITeam team in _nationalTeams)
            {
                NLTeams[i] = new XElement("Team", team.Id);
                i++;
            }

            XDocument doc = getTemplateDocument();

            XElement playOffs = doc.Element(CYVERA_ROOT_XML).Element("PlayOffs");

            playOffs.Add(stageAttribute);
            playOffs.Add(ALTeams);
            playOffs.Add(NLTeams);
            playOffs.Add(seriesElements);

            doc.Save(pathToFile);
        }

        private static XDocument getTemplateDocument()
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("Playoff storage"),
                new XElement(CYVERA_ROOT_XML,
                    new XElement("PlayOffs")
                ));
        }

        /// <summary>
        /// True when no series of the stage is unfinished. It is also true when the dictionary
        /// holds no series of that stage at all, for example after Reset.
        /// </summary>
        private bool stageIsOver(PlayOffStage stage)
        {
            return SeriesInPlayOff.Values.Where(series => series.Stage == stage && !series.IsFinished()).Count() == 0;
        }

        private void initializeSeries(ITeam bottomTeam, ITeam topTeam, PlayOffStage stage, SeriesType seriesType, int winsNeeded, BallGameDate beginDate)
        {
            // The series receives topTeam first and bottomTeam second, the reverse of this
            // method's parameter order. All of the series' games join _allGames straight away.
            SeriesInPlayOff[seriesType].Initialize(topTeam, bottomTeam, beginDate);
            _allGames.AddRange(SeriesInPlayOff[seriesType].GetGames());
        }

        private void initializeStage(PlayOffStage stage)
        {
            // The new stage starts from the current game date advanced once, so its games begin
            // after the day the stage was triggered.
            BallGameDate startDate = new BallGameDate(CYVERAGameState.Instance.CurrentDate);

            startDate.Advance();

            switch (stage)
            {
                case PlayOffStage.Wildcard:
                    initializeWildCardStage(startDate);
                    break;
                case PlayOffStage.Division:
                    initializeDivisionStage(startDate);
                    break;
                case PlayOffStage.League:
                    initializeLeagueStage(startDate);
                    break;
                case PlayOffStage.World:
                    initializeWorldSeriesStage(startDate);
                    break;
            }
        }

        private bool ContainsUserTeam(ITeam[] teams)
        {
            for (int i = 0; i < teams.Length; i++)
            {
                // Comparison is by reference, unlike GetBallGamesByTeam, which matches on Id.
                if (teams[i] == CYVERAGameState.Instance.HumanPlayer.Team)
                {
                    return true;
                }
            }
            return false;
        }

        private void initializeWildCardStage(BallGameDate date)
        {
            // With five seeds, NLTeam1 is index 4 and NLTeam2 is index 3. Index 3 is passed in the
            // topTeam position.
            ITeam NLTeam1 = _nationalTeams[_nationalTeams.Count() - 1];
            ITeam NLTeam2 = _nationalTeams[_nationalTeams.Count() - 2];
            initializeSeries(NLTeam1, NLTeam2, PlayOffStage.Wildcard, SeriesType.NationalWildCard, 1, date);
            ITeam ALTeam1 = _americanTeams[_americanTeams.Count() - 1];
            ITeam ALTeam2 = _americanTeams[_americanTeams.Count() - 2];
            initializeSeries(ALTeam1, ALTeam2, PlayOffStage.Wildcard, SeriesType.AmericanWildCard, 1, date);

            if (ContainsUserTeam(new[] { NLTeam1, NLTeam2, ALTeam1, ALTeam2 }))
            {
                BestUserPlayoffStage = PlayOffStage.Wildcard;
            }
        }

        /// <summary>
        /// Wildcard winners meet seed 0 in the Bottom series, and seeds 1 and 2 meet in the Top
        /// series.
        /// </summary>
        private void initializeDivisionStage(BallGameDate date)
        {
            ITeam NLBottomTeam1 = SeriesInPlayOff[SeriesType.NationalWildCard].Winner;
            ITeam NLTopTeam1 = _nationalTeams[0];
            initializeSeries(NLBottomTeam1, NLTopTeam1, PlayOffStage.Division, SeriesType.NationalDivisionBottom, 3, date);
            ITeam NLTopTeam2 = _nationalTeams[1];
            ITeam NLBottomTeam2 = _nationalTeams[2];
            // Here index 1 fills the bottomTeam parameter and index 2 fills topTeam, so Initialize
            // receives index 2 first.
            initializeSeries(NLTopTeam2, NLBottomTeam2, PlayOffStage.Division, SeriesType.NationalDivisionTop, 3, date);
            ITeam ALBottomTeam1 = SeriesInPlayOff[SeriesType.AmericanWildCard].Winner;
            ITeam ALTopTeam1 = _americanTeams[0];
            initializeSeries(ALBottomTeam1, ALTopTeam1, PlayOffStage.Division, SeriesType.AmericanDivisionBottom, 3, date);
            ITeam ALTopTeam2 = _americanTeams[1];
            ITeam ALBottomTeam2 = _americanTeams[2];
            initializeSeries(ALTopTeam2, ALBottomTeam2, PlayOffStage.Division, SeriesType.AmericanDivisionTop, 3, date);

            if (ContainsUserTeam(new[] { NLBottomTeam1, NLTopTeam1, NLTopTeam2, NLBottomTeam2, ALBottomTeam1, ALTopTeam1, ALTopTeam2, ALBottomTeam2 }))
            {
                BestUserPlayoffStage = PlayOffStage.Division;
            }
        }

        private void initializeLeagueStage(BallGameDate date)
        {
            // Both league series need their division series finished, because their Winner values
            // are read here.
            ITeam NLBottomTeam = SeriesInPlayOff[SeriesType.NationalDivisionBottom].Winner;
            ITeam NLTopTeam = SeriesInPlayOff[SeriesType.NationalDivisionTop].Winner;
            initializeSeries(NLBottomTeam, NLTopTeam, PlayOffStage.League, SeriesType.NationaLeague, 4, date);
            ITeam ALBottomTeam = SeriesInPlayOff[SeriesType.AmericanDivisionBottom].Winner;
            ITeam ALTopTeam = SeriesInPlayOff[SeriesType.AmericanDivisionTop].Winner;
            initializeSeries(ALBottomTeam, ALTopTeam, PlayOffStage.League, SeriesType.AmericanLeague, 4, date);

            if (ContainsUserTeam(new[] { NLBottomTeam, NLTopTeam, ALBottomTeam, ALTopTeam }))
            {
                BestUserPlayoffStage = PlayOffStage.League;
            }
        }

        private void initializeWorldSeriesStage(BallGameDate date)
        {
            ITeam NLWinner = SeriesInPlayOff[SeriesType.NationaLeague].Winner;
            ITeam ALWinner = SeriesInPlayOff[SeriesType.AmericanLeague].Winner;
            // The American winner fills bottomTeam and the national winner fills topTeam, so the
            // national winner is passed to Initialize first.
            initializeSeries(ALWinner, NLWinner, PlayOffStage.World, SeriesType.WorldSeries, 4, date);

            if (ContainsUserTeam(new[] { NLWinner, ALWinner }))
            {
                BestUserPlayoffStage = PlayOffStage.World;
            }
        }


        public List<IBallGame> GetBallGames()
        {
            // Returns the internal list itself, so changes made by a caller alter this store's
            // state.
            return _allGames;
        }

        public List<IBallGame> GetBallGamesByDate(BallGameDate date)
        {
            return _allGames.Where(game => game.Date.Equals(date)).ToList();
        }

        public List<IBallGame> GetBallGamesByTeam(ITeam team)
        {
            // Matches on team Id in either the home or the visitor slot.
            return _allGames.Where(game => game.HomeclubTeam.Id == team.Id || game.VisitorTeam.Id == team.Id).ToList();
        }

        public void ProcessState()
        {
            //remove all games from finished series
            GameSeries[] finishedSeries = SeriesInPlayOff.Values.Where(series => series.IsFinished() && series.Stage == CurrentStage).ToArray();
            foreach (GameSeries series in finishedSeries)
            {
                // Only games still scheduled and still listed are removed. Played games stay, so
                // the history and GetBallGamesByTeam keep them.
                IBallGame[] scheduledGames = series.GetGames().Where(game => game.Status == BallGameStatus.Scheduled && _allGames.Contains(game)).ToArray();
                foreach (BallGame game in scheduledGames)
                {
                    _allGames.Remove(game);
                }
            }

            // World is the last stage, so it never advances. CurrentStage + 1 relies on the next
            // enum value being the following stage. Each call advances at most one stage.
            if (stageIsOver(CurrentStage) && CurrentStage != PlayOffStage.World)
            {
                PlayOffStage nextStage = CurrentStage + 1;

                initializeStage(nextStage);

                CurrentStage = nextStage;

                // Checks every scheduled game left in _allGames for the human team, comparing by
                // reference, after the new stage's games were added.
                StageHasJustFinished = _allGames.Where(game => game.Status == BallGameStatus.Scheduled && (game.HomeclubTeam == CYVERAGameState.Instance.HumanPlayer.Team || game.VisitorTeam == CYVERAGameState.Instance.HumanPlayer.Team)).Select(game => game.Id).ToArray().Length > 0; ;
            }
        }

        public bool PlayoffsAreOver()
        {
            // ContainsKey guards against the empty dictionary left by Reset or by the
            // parameterless constructor.
            return SeriesInPlayOff.ContainsKey(SeriesType.WorldSeries) && SeriesInPlayOff[SeriesType.WorldSeries].IsFinished();
        }

        public ITeam Champion()
        {
            if (PlayoffsAreOver())
            {
                return SeriesInPlayOff[SeriesType.WorldSeries].Winner;
            }
            return null;
        }

        public IBallGame[] GetDisplayGames()
        {
            // The OR clause is always paired with series.Stage == CurrentStage, so the result is
            // the games of current-stage series that are still in _allGames.
            IBallGame[] result = SeriesInPlayOff.Values.SelectMany(series => series.GetGames(), (series, game) => new { series, game }).Where(a => (a.series.IsFinished() || a.series.Stage == CurrentStage) && a.series.Stage == CurrentStage && _allGames.Contains(a.game)).Select(a => a.game).ToArray();
            return result;
        }
    }
}
