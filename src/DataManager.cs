using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using ObjectPersistence;
using ThreadManagement;

/// <summary>
/// Owns, loads and saves every data store. Lives on the scene object named "DataManager"; the
/// static tables come from Resources/Data, the career from the save files under
/// persistentDataPath when they exist, otherwise from the default world.
/// </summary>
public class DataManager : MonoBehaviour
{
	public static DataManager Instance { get; private set; }
	public static CreditsDB CreditsDb;

	// League name -> save path of that league's playoffs, for the AA and single-A tiers.
	public static Dictionary<string, string> AAPlayoffFilePaths = new Dictionary<string, string>();
	public static Dictionary<string, string> SingleAPlayoffFilePaths = new Dictionary<string, string>();

	public string gameStateXmlFile;
	public string gameXmlFile;
	public string playerXmlFile;
	public string playerStatFile;
	public string teamXmlFile;

	public bool SimulationMetrics = false;
	public bool SimulationSummaryMetrics = false;
	public bool useForcedPromotionScore = false;
	public float forcePromotionScore = 0f;

	private FranchiseStore m_franchiseStore;
	private ManagedThread m_saveThread;
	private Dictionary<string, TextAsset> m_textAssets = new Dictionary<string, TextAsset>();

	public TeamStore TeamDataStore { get; private set; }
	public PlayerStore PlayerDataStore { get; private set; }
	public BallGameStore BallGameDataStore { get; private set; }
	public PlayoffStore PlayoffDataStore { get; set; }
	public AAAPlayoffStore AAAPlayoffStore { get; set; }
	public Dictionary<string, LowerTiersPlayoffStore> AAPlayoffStores { get; private set; }
	public Dictionary<string, LowerTiersPlayoffStore> SingleAPlayoffStores { get; private set; }

	public PlayerCreationStore PlayerCreationStore { get; private set; }
	public TeamColourStore ColourStore { get; private set; }
	public TeamMoraleStore TeamMoraleStore { get; private set; }
	public StealAttemptWeightStore StealAttemptWeights { get; private set; }
	public AtBatWeights AtBatWeights { get; private set; }
	public CaughtOutWeights CaughtOutWeights { get; private set; }
	public RunBaseWeights RunBaseWeights { get; private set; }
	public PerformanceValueStore PerformanceValueStore { get; private set; }
	public StatRanking StatRanking { get; private set; }
	public NewsFeedStore NewsFeedStore { get; private set; }
	public Promoter Promoter { get; private set; }
	public MilestonesStore MilestonesStore { get; private set; }
	public InGameExperience InGameExperience { get; private set; }
	public TrainingStore TrainingStore { get; private set; }
	public ItemStore ItemStore { get; private set; }
	public FacilityStore FacilityStore { get; private set; }
	public EquipmentStore EquipmentStore { get; private set; }
	public CurrencyStore CurrencyStore { get; private set; }

	public bool IsSaving
	{
		get { return m_saveThread != null && m_saveThread.Status == ThreadStatus.Running; }
	}

	private string PlayoffFilePath { get { return Application.persistentDataPath + "/Playoffs.xml"; } }
	private string AAAPlayoffFilePath { get { return Application.persistentDataPath + "/AAAPlayoffs.xml"; } }

	void Awake()
	{
		Instance = this;

		// Saves and loads need the key that Encryption builds in its Awake.
		if (FindObjectOfType(typeof(Encryption)) == null)
		{
			gameObject.AddComponent<Encryption>();
		}

		string dir = Application.persistentDataPath;
		gameStateXmlFile = dir + "/CYVERAGameState.xml";	// the path every SaveAsThread caller uses
		gameXmlFile = dir + "/BallGames.dat";
		playerXmlFile = dir + "/Players.dat";
		playerStatFile = dir + "/PlayerStats.dat";
		teamXmlFile = dir + "/Teams.dat";

		LoadTables();

		if (File.Exists(gameStateXmlFile) && File.Exists(gameXmlFile) && File.Exists(playerXmlFile) && File.Exists(teamXmlFile))
		{
			LoadSavedCareer();
		}
		else
		{
			LoadDefaultWorld();
		}
	}

	private string Text(string name)
	{
		TextAsset asset;
		if (!m_textAssets.TryGetValue(name, out asset) || asset == null)
		{
			asset = Resources.Load<TextAsset>(name);
			m_textAssets[name] = asset;
		}
		return asset.text;
	}

	public void UnloadTextAssets()
	{
		m_textAssets.Clear();
	}

	/// <summary>
	/// The read-only tables; they do not change during a career.
	/// </summary>
	private void LoadTables()
	{
		PlayerCreationStore = PlayerCreationStore.Instance;
		PlayerCreationStore.LoadFromString(Text("Data/PlayerCreation"));
		ColourStore = new TeamColourStore();
		ColourStore.LoadFromString(Text("Data/TeamColours"));
		TeamMoraleStore = new TeamMoraleStore();
		TeamMoraleStore.LoadFromString(Text("Data/TeamMorale"));
		StealAttemptWeights = new StealAttemptWeightStore(false);
		StealAttemptWeights.LoadFromString(Text("Data/StealAttemptWeights"));
		AtBatWeights = new AtBatWeights();
		AtBatWeights.LoadFromString(Text("Data/AtBatWeights"));
		CaughtOutWeights = new CaughtOutWeights();
		CaughtOutWeights.LoadFromString(Text("Data/CaughtOutWeights"));
		RunBaseWeights = new RunBaseWeights();
		RunBaseWeights.LoadFromString(Text("Data/RunBaseWeights"));
		PerformanceValueStore = new PerformanceValueStore();
		PerformanceValueStore.LoadFromString(Text("Data/PerformanceValues"));
		StatRanking = new StatRanking();
		StatRanking.LoadFromString(Text("Data/StatRanking"));
		NewsFeedStore = NewsFeedStore.LoadFromString(Text("Data/NewsFeed"));

		StatRequirementStore statRequirements = new StatRequirementStore();
		statRequirements.LoadFromString(Text("Data/StatRequirements"));
		SkillRequirementStore skillRequirements = new SkillRequirementStore();
		skillRequirements.LoadFromString(Text("Data/SkillRequirements"));
		Promoter = Promoter.GetInstance();
		Promoter.Initialize(statRequirements, skillRequirements);

		MilestonesStore = new MilestonesStore();
		MilestonesStore.LoadFromString(Text("Data/Milestones"));
		InGameExperience = new InGameExperience();
		InGameExperience.LoadFromString(Text("Data/InGameExperience"));
		TrainingStore = new TrainingStore();
		TrainingStore.LoadFromString(Text("Data/Training"));
		ItemStore = new ItemStore();
		ItemStore.LoadFromString(Text("Data/Items"));
		FacilityStore = new FacilityStore();
		FacilityStore.LoadFromString(Text("Data/Facilities"));
		EquipmentStore = new EquipmentStore();
		EquipmentStore.LoadFromString(Text("Data/Equipment"));
		CurrencyStore = new CurrencyStore();
		CurrencyStore.LoadFromString(Text("Data/Currency"));

		CreditsDb = FindObjectOfType(typeof(CreditsDB)) as CreditsDB;
		if (CreditsDb == null)
		{
			CreditsDb = gameObject.AddComponent<CreditsDB>();
		}
		if (CreditsDb.creditsXml == null)
		{
			CreditsDb.creditsXml = Resources.Load<TextAsset>("Data/Credits");
		}
		CreditsDb.Init();
	}

	private void LoadFranchisesAndTeams()
	{
		m_franchiseStore = new FranchiseStore();
		m_franchiseStore.LoadFromString(Text("Data/Franchises"));
		TeamDataStore = new TeamStore();
	}

	/// <summary>
	/// The shipped world: teams, rosters, a default game state with its human player, a season
	/// generated from the schedule template and no playoffs.
	/// </summary>
	private void LoadDefaultWorld()
	{
		LoadFranchisesAndTeams();
		TeamDataStore.LoadFromString(Text("Data/Teams"), m_franchiseStore);
		PlayerDataStore = new PlayerStore();
		PlayerDataStore.LoadFromString(Text("Data/Players"), TeamDataStore);

		CYVERAGameState.Instance.Clear();
		CYVERAGameState.Instance.LoadFromString(Text("Data/GameState"), PlayerDataStore, TeamDataStore, ItemStore, FacilityStore);
		GenerateSeason(false);

		SetPlayoffPaths();
		foreach (string path in AAPlayoffFilePaths.Values.Concat(SingleAPlayoffFilePaths.Values).Concat(new[] { PlayoffFilePath, AAAPlayoffFilePath }))
		{
			File.Delete(path);
		}
		LoadPlayoffs();
	}

	/// <summary>
	/// Restores the career in the order the stores depend on each other: teams, players and the
	/// human's stats, game state, season games, playoffs.
	/// </summary>
	private void LoadSavedCareer()
	{
		LoadFranchisesAndTeams();
		TeamDataStore.LoadFromDocument(Encryption.DecryptAndLoadXDocument(teamXmlFile), m_franchiseStore);
		PlayerDataStore = new PlayerStore();
		PlayerDataStore.LoadFromFile(playerXmlFile, TeamDataStore);
		if (File.Exists(playerStatFile))
		{
			using (Stream stream = Encryption.DecryptStream(File.OpenRead(playerStatFile)))
			{
				PlayerDataStore.LoadPlayerStats(stream);
			}
			PlayerDataStore.LinkStatsToPlayers();
		}

		CYVERAGameState.Instance.Clear();
		CYVERAGameState.Instance.LoadFromDocument(Encryption.DecryptAndLoadXDocument(gameStateXmlFile), PlayerDataStore, TeamDataStore, ItemStore, FacilityStore);

		// BallGameStore saves encrypted; its LoadFromFile reads plain, so the stream is decrypted here.
		BallGameDataStore = new BallGameStore();
		BallGameDataStore.LoadFromStream(Encryption.DecryptStream(File.OpenRead(gameXmlFile)), TeamDataStore);

		SetPlayoffPaths();
		LoadPlayoffs();
	}

	private void SetPlayoffPaths()
	{
		AAPlayoffFilePaths.Clear();
		SingleAPlayoffFilePaths.Clear();
		foreach (ITeam team in TeamDataStore.GetTeams())
		{
			if (team.TeamTier == Tier.AA && !AAPlayoffFilePaths.Keys.Any(k => k.ToUpper() == team.League.ToUpper()))
			{
				AAPlayoffFilePaths.Add(team.League, Application.persistentDataPath + "/AAPlayoffs_" + team.League + ".xml");
			}
			else if (team.TeamTier == Tier.A_Advanced && !SingleAPlayoffFilePaths.Keys.Any(k => k.ToUpper() == team.League.ToUpper()))
			{
				SingleAPlayoffFilePaths.Add(team.League, Application.persistentDataPath + "/SingleAPlayoffs_" + team.League + ".xml");
			}
		}
	}

	/// <summary>
	/// Playoffs in progress are read back from their files; the others stay empty until
	/// SimManager creates them.
	/// </summary>
	private void LoadPlayoffs()
	{
		PlayoffDataStore = new PlayoffStore();
		if (File.Exists(PlayoffFilePath)) PlayoffDataStore.LoadFromFile(PlayoffFilePath, TeamDataStore);
		AAAPlayoffStore = new AAAPlayoffStore();
		if (File.Exists(AAAPlayoffFilePath)) AAAPlayoffStore.LoadFromFile(AAAPlayoffFilePath, TeamDataStore);
		AAPlayoffStores = LoadLowerTierPlayoffs(AAPlayoffFilePaths);
		SingleAPlayoffStores = LoadLowerTierPlayoffs(SingleAPlayoffFilePaths);
	}

	private Dictionary<string, LowerTiersPlayoffStore> LoadLowerTierPlayoffs(Dictionary<string, string> paths)
	{
		var stores = new Dictionary<string, LowerTiersPlayoffStore>();
		foreach (KeyValuePair<string, string> entry in paths)
		{
			stores[entry.Key] = new LowerTiersPlayoffStore();
			if (File.Exists(entry.Value)) stores[entry.Key].LoadFromFile(entry.Value, TeamDataStore);
		}
		return stores;
	}

	/// <summary>
	/// A new career starts from the shipped world again.
	/// </summary>
	public void Reinitialize()
	{
		LoadDefaultWorld();
	}

	/// <summary>
	/// Builds this season's games from the schedule template; with incrementYear the teams are
	/// shuffled within their divisions and the games move to the next year.
	/// </summary>
	public void GenerateSeason(bool incrementYear)
	{
		BallGameDataStore = new BallGameStoreGenerator().GenerateBallGameStoreFromString(Text("Data/ScheduleTemplate"), TeamDataStore, incrementYear);
	}

	/// <summary>
	/// Saves games, players, teams and game state on a worker thread; IsSaving is true meanwhile.
	/// </summary>
	public void SaveSeason()
	{
		m_saveThread = new ManagedThread(new ThreadedAction(SaveSeasonNow));
		m_saveThread.Start();
	}

	private void SaveSeasonNow()
	{
		lock (SavingThread.FileLock)
		{
			BallGameDataStore.SaveToFile(gameXmlFile);
			PlayerDataStore.SaveToFile(playerXmlFile, playerStatFile, true);
			TeamDataStore.SaveToFile(teamXmlFile);
			CYVERAGameState.Instance.SaveToFile(gameStateXmlFile);
		}
	}

	/// <summary>
	/// Saves the rosters, the human's stats and the game state, e.g. after a tier change.
	/// </summary>
	public void SaveUserData()
	{
		lock (SavingThread.FileLock)
		{
			PlayerDataStore.SaveToFile(playerXmlFile, playerStatFile, true);
			CYVERAGameState.Instance.SaveToFile(gameStateXmlFile);
		}
	}
}
