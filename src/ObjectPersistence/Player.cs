/*
 * Holds a baseball player's persistent state: identity, role, skills, energy, performance scores
 * and statistics. Career and season stats are kept per tier as PlayerStatSet objects, and each set
 * splits raw stored values from calculated stats that read through a SeasonStatProvider. Three
 * StatRecords (latest, smoothed and last match) hold short-term numbers with calculated stats of
 * their own. Game code feeds results through IncrementStat or IncreaseStatValue, which update the
 * records every time and the tier totals outside playoffs; the latest record is later blended into
 * the smoothed one and reset. Skills live in a dictionary, and the overall rating computed from
 * them is cached until invalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ObjectPersistence {
  [Serializable]
  public class Player : IPlayer, IStatProvider {
    /// <summary>
    /// Number of games in a month over which CalculateAndSmoothRecords ramps the smoothing weight
    /// from keeping all old values down to keeping none.
    /// </summary>
    private static readonly int StatSmoothingDays = 6;
    public static readonly float PerformanceAvgSmoothedDefault = 0.25f;

    /// <summary>
    /// Stat types each role starts with, indexed 0 for pitchers, 1 for designated hitters and 2 for
    /// every other role, as InitializeStatsForPosition picks them. SetupStats also uses entry 0 for
    /// all roles to seed the last-match record. Only types that PlayerStat.IsRawStat accepts become
    /// stored stats; derived ones such as Average come from GetCalcStatsForPos.
    /// </summary>
    public static List<PlayerStatType>[] InitStatsForPos = new List<PlayerStatType>[] {
      new List<PlayerStatType>(new [] {
        PlayerStatType.GamesPlayed, PlayerStatType.Wins, PlayerStatType.Losses,
        PlayerStatType.PlayerOfGame,
        PlayerStatType.EarnedRunsAllowed, PlayerStatType.InningsPitched,
        PlayerStatType.HitsAllowed,
        PlayerStatType.RunsAllowed, PlayerStatType.EarnedRuns, PlayerStatType.HomeRunsAllowed,
        PlayerStatType.Walks, PlayerStatType.PitcherStrikeOuts, PlayerStatType.AtBats,
        PlayerStatType.Runs,
        PlayerStatType.Hits, PlayerStatType.Doubles, PlayerStatType.Triples, PlayerStatType.HomeRuns,
        PlayerStatType.RunsBattedIn, PlayerStatType.BasesOnBalls, PlayerStatType.BatterStrikeOuts,
        PlayerStatType.StolenBases, PlayerStatType.Average, PlayerStatType.Singles,
        PlayerStatType.InningsFielded, PlayerStatType.FieldingChances, PlayerStatType.PlayersPutOut,
        PlayerStatType.FieldingAssists, PlayerStatType.Errors, PlayerStatType.DoublePlays,
        PlayerStatType.FieldingPercentage, PlayerStatType.RangeFactor, PlayerStatType.TriplePlays,
        PlayerStatType.SuccessfulFieldingPlays, PlayerStatType.Shutouts
      }), new List<PlayerStatType>(new[] {
        PlayerStatType.GamesPlayed, PlayerStatType.Wins, PlayerStatType.Losses,
        PlayerStatType.PlayerOfGame,
        PlayerStatType.AtBats, PlayerStatType.Runs,
        PlayerStatType.Hits, PlayerStatType.Doubles, PlayerStatType.Triples, PlayerStatType.HomeRuns,
        PlayerStatType.RunsBattedIn, PlayerStatType.BasesOnBalls, PlayerStatType.BatterStrikeOuts,
        PlayerStatType.StolenBases, PlayerStatType.Average, PlayerStatType.Singles,
        PlayerStatType.SuccessfulFieldingPlays
      }), new List<PlayerStatType>(new[] {
        PlayerStatType.GamesPlayed, PlayerStatType.Wins, PlayerStatType.Losses,
        PlayerStatType.PlayerOfGame,
        PlayerStatType.AtBats, PlayerStatType.Runs,
        PlayerStatType.Hits, PlayerStatType.Singles, PlayerStatType.Doubles, PlayerStatType.Triples,
        PlayerStatType.HomeRuns,
        PlayerStatType.RunsBattedIn, PlayerStatType.BasesOnBalls, PlayerStatType.BatterStrikeOuts,
        PlayerStatType.StolenBases, PlayerStatType.Average, PlayerStatType.InningsFielded,
        PlayerStatType.FieldingChances, PlayerStatType.PlayersPutOut,
        PlayerStatType.FieldingAssists, PlayerStatType.Errors, PlayerStatType.DoublePlays,
        PlayerStatType.FieldingPercentage,
        PlayerStatType.RangeFactor, PlayerStatType.TriplePlays,
        PlayerStatType.SuccessfulFieldingPlays
      })
    };

    /// <summary>
    /// Career providers, built with the extra true flag, one for each of the four tiers created in
    /// the constructor; SetupStats looks them up by tier, so a stats key outside these four throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<Tier, SeasonStatProvider> careerStatProviders =
        new Dictionary<Tier, SeasonStatProvider>();

    /// <summary>
    /// Season counterparts of careerStatProviders, feeding the calculated stats in _seasonStats.
    /// </summary>
    private Dictionary<Tier, SeasonStatProvider> seasonStatProviders =
        new Dictionary<Tier, SeasonStatProvider>();

    private int _id = -1;
    private string _name;
    private int _age = -1;
    private ITeam _team;
    private PlayerRole _role;
    private Dictionary<SkillType, Skill> _skills;
    private float _performanceAvg;
    private float _performanceAvgSmoothed = PerformanceAvgSmoothedDefault;
    private float _performanceScoreLatest;
    private int _performanceCount;
    private bool _interactiveSim = true;

    private int _energy = -1;
    private int _form = -1;

    [SerializeField]
    private StatRecord _lastMatchRecord = new StatRecord();

    [SerializeField]
    private StatRecord _record = new StatRecord();

    [SerializeField]
    private StatRecord _smoothedRecord = new StatRecord();

    /// <summary>
    /// One PlayerStatSet per Tier enum value, created in the constructor, so indexing by any tier
    /// never misses even before SetupStats fills it.
    /// </summary>
    private Dictionary<Tier, PlayerStatSet> _stats;
    private Dictionary<Tier, PlayerStatSet> _seasonStats;
    /// <summary>
    /// Starts true so the first OverallCalculation computes the rating; GetSkill and DestroySkills
    /// set it again when the skill dictionary changes.
    /// </summary>
    private bool invalidCachedOVR = true;
    private float cachedOVR;

    public Player(int id, string name, int age, int number,
      Handedness hand, SkinTone tone, PlayerRole _role, Skill[] skills,
      Dictionary<Tier, IPlayerStat[]> stats, ITeam team,
      float formBuff, float energyBuff, float performanceAvg, float performanceAvgSmoothed,
      float performanceScoreLatest, int performanceCount
    ) {
      // Capacity is the number of Tier values, since the loop below adds exactly one set per tier
      // to each dictionary.
      _stats = new Dictionary<Tier, PlayerStatSet>((int) Enum.GetValues(typeof(Tier)).Length);
      _seasonStats = new Dictionary<Tier, PlayerStatSet>((int) Enum.GetValues(typeof(Tier)).Length);
      foreach (Tier tier in Enum.GetValues(typeof(Tier))) {
        _stats.Add(tier, new PlayerStatSet());
        _seasonStats.Add(tier, new PlayerStatSet());
      }

      EquipmentList = new List<Equipment>();

      _id = id;
      _name = name;
      _age = age;
      Number = number;
      _team = team;
      this._role = _role;
      // ToDictionary throws if two skills share a Type, so the array must hold at most one skill
      // of each type.
      _skills = skills.ToDictionary(x => x.Type, x => x);
      _performanceAvg = performanceAvg;
      _performanceAvgSmoothed = performanceAvgSmoothed;
      _performanceScoreLatest = performanceScoreLatest;
      _performanceCount = performanceCount;


      Tone = tone;
      Hand = hand;
      _energy = 0;
      _form = 0;
      EnergyTrainingBuff = energyBuff;
      FormTrainingBuff = formBuff;

      // Each skill gets this player as owner.
      foreach (Skill skill in _skills.Values) {
        skill.Owner = this;
      }

      seasonStatProviders.Add(Tier.A_Advanced, new SeasonStatProvider(this, Tier.A_Advanced));
      seasonStatProviders.Add(Tier.AA, new SeasonStatProvider(this, Tier.AA));
      seasonStatProviders.Add(Tier.AAA, new SeasonStatProvider(this, Tier.AAA));
      seasonStatProviders.Add(Tier.CYVERA, new SeasonStatProvider(this, Tier.CYVERA));

      careerStatProviders.Add(Tier.A_Advanced, new SeasonStatProvider(this, Tier.A_Advanced, true));
      careerStatProviders.Add(Tier.AA, new SeasonStatProvider(this, Tier.AA, true));
      careerStatProviders.Add(Tier.AAA, new SeasonStatProvider(this, Tier.AAA, true));
      careerStatProviders.Add(Tier.CYVERA, new SeasonStatProvider(this, Tier.CYVERA, true));

      if (stats != null) {
        // Season stats start as fresh PlayerStat objects with the career values, so later
        // increments to one dictionary do not change the other.
        var seasonCopy = stats.ToDictionary(kv => kv.Key,
            kv => kv.Value.Select(s => (IPlayerStat) new PlayerStat(s.Type, s.Value)).ToArray());
        SetupStats(stats, GetCalcStatsForPos(_role, this), null, null, seasonCopy, -1, -1);
      }
    }

    public Player(int id, string name, int age, int number, Handedness hand, SkinTone tone,
        PlayerRole role, Skill[] skills, Dictionary<Tier, IPlayerStat[]> stats, float formBuff,
        float energyBuff)
      : this(id, name, age, number, hand, tone, role, skills, stats, null, formBuff, energyBuff,
          0f, 0f,
          0f, 0) {}

    public Player(string name, int age, int number, Handedness hand, SkinTone tone,
        PlayerRole role, Skill[] skills, Dictionary<Tier, IPlayerStat[]> stats, ITeam team,
        float formBuff, float energyBuff)
      : this(-1, name, age, number, hand, tone, role, skills, stats, team, formBuff, energyBuff, 0f,
          0f, 0f, 0) {}

    public Player(string name, int age, int number, Handedness hand, SkinTone tone,
        PlayerRole role, Skill[] skills, Dictionary<Tier, IPlayerStat[]> stats, float formBuff,
        float energyBuff)
      : this(-1, name, age, number, hand, tone, role, skills, stats, null, formBuff, energyBuff, 0f,
          0f,
          0f, 0) {}

    public event PlayerStatUpdated StatUpdated;

    public bool InvalidCachedOVR {
      get { return invalidCachedOVR; }
      set { invalidCachedOVR = value; }
    }

    public Handedness Hand { get; set; }

    /// <summary>
    /// Attaches the role's calculated stats to a record, with the given provider as their data
    /// source; SetupStats passes each record as its own provider.
    /// </summary>
    public static void GetCalcStatsForPos(PlayerRole role, StatRecord record,
        IStatProvider provider) {
      var stats = GetCalcStatsForPos(role, provider).Values;
      record.AddStats(stats);
    }

    /// <summary>
    /// Builds a new set of derived stats for a role, each reading its inputs from provider.
    /// Pitchers get six, including EarnedRunsAllowed; designated hitters get only Average and Hits;
    /// all other roles get five, the pitcher set without EarnedRunsAllowed. Fresh objects are built
    /// on each call, so every stat set and record gets its own instances.
    /// </summary>
    public static Dictionary<PlayerStatType, IPlayerStat>
        GetCalcStatsForPos(PlayerRole role, IStatProvider provider) {
      var stats = new Dictionary<PlayerStatType, IPlayerStat>();

      if (role == PlayerRole.Pitcher) {
        stats.Add(PlayerStatType.Average, new AveragePlayerStat(PlayerStatType.Average, provider));
        stats.Add(PlayerStatType.EarnedRunsAllowed,
          new EarnedRunsAllowedPlayerStat(PlayerStatType.EarnedRunsAllowed, provider));
        stats.Add(PlayerStatType.FieldingPercentage,
          new FieldingPercentagePlayerStat(PlayerStatType.FieldingPercentage, provider));
        stats.Add(PlayerStatType.Hits, new HitsPlayerStat(PlayerStatType.Hits, provider));
        stats.Add(PlayerStatType.FieldingChances,
          new FieldingChancesPlayerStat(PlayerStatType.FieldingChances, provider));
        stats.Add(PlayerStatType.RangeFactor,
          new RangeFactorPlayerStat(PlayerStatType.RangeFactor, provider));
      } else if (role == PlayerRole.DesignatedHitter) {
        stats.Add(PlayerStatType.Average, new AveragePlayerStat(PlayerStatType.Average, provider));
        stats.Add(PlayerStatType.Hits, new HitsPlayerStat(PlayerStatType.Hits, provider));
      } else {
        stats.Add(PlayerStatType.Average, new AveragePlayerStat(PlayerStatType.Average, provider));
        stats.Add(PlayerStatType.FieldingPercentage,
          new FieldingPercentagePlayerStat(PlayerStatType.FieldingPercentage, provider));
        stats.Add(PlayerStatType.Hits, new HitsPlayerStat(PlayerStatType.Hits, provider));
        stats.Add(PlayerStatType.FieldingChances,
          new FieldingChancesPlayerStat(PlayerStatType.FieldingChances, provider));
        stats.Add(PlayerStatType.RangeFactor,
          new RangeFactorPlayerStat(PlayerStatType.RangeFactor, provider));
      }


      return stats;
    }


    /// <summary>
    /// Gives the player zeroed raw stats for its role in every tier, but only when nothing is
    /// stored yet. Stats counts stored plus calculated entries for the team's tier, so the count
    /// can be at most the calculated count only if the stored dictionary is empty. Reading
    /// Team.TeamTier needs a non-null team and prior setup of that tier.
    /// </summary>
    public void InitializeStatsForPosition() {
      var numDefinedStats = 0;

      foreach (var stat in Stats) {
        numDefinedStats++;
      }

      if (numDefinedStats <= _stats[Team.TeamTier].CalculatedStats.Count) {
        List<PlayerStatType> initStats;

        if (_role == PlayerRole.Pitcher) {
          initStats = InitStatsForPos[0];
        } else if (_role == PlayerRole.DesignatedHitter) {
          initStats = InitStatsForPos[1];
        } else {
          initStats = InitStatsForPos[2];
        }

        var stats = new Dictionary<Tier, IPlayerStat[]>();
        var seasonStats = new Dictionary<Tier, IPlayerStat[]>();

        foreach (Tier tier in Enum.GetValues(typeof(Tier))) {
          var tierStatsList = new List<IPlayerStat>();
          var tierSeasonStatsList = new List<IPlayerStat>();
          // Derived types are skipped here; GetCalcStatsForPos supplies them.
          foreach (var stat in initStats) {
            if (PlayerStat.IsRawStat(stat)) {
              tierStatsList.Add(new PlayerStat(stat, 0));
              tierSeasonStatsList.Add(new PlayerStat(stat, 0));
            }
          }

          stats.Add(tier, tierStatsList.ToArray());
          seasonStats.Add(tier, tierSeasonStatsList.ToArray());
        }

        SetupStats(stats, GetCalcStatsForPos(_role, this), null, null, seasonStats, -1, -1);
      }
    }

    /// <summary>
    /// Replaces the stored stats for each tier key in stats and rebuilds that tier's calculated
    /// stats against the matching career and season providers; seasonStats must contain every key
    /// of stats. Energy and form are written to the latest record only when the old value is above
    /// -1, so callers pass -1 to leave them alone. Latest and smoothed stat arrays are added to
    /// their records when not null. After the tier loop, all three records get calculated stats for
    /// the role and the last-match record gets a zero entry for each raw pitcher stat type.
    /// </summary>
    public void SetupStats(Dictionary<Tier, IPlayerStat[]> stats,
        Dictionary<PlayerStatType, IPlayerStat> calcStatsToUse, IPlayerStat[] latestRecord,
        IPlayerStat[] smoothedRecord,
        Dictionary<Tier, IPlayerStat[]> seasonStats, int oldEnergy, int oldForm) {
      if (calcStatsToUse == null) {
        Debug.LogError("calcStatsToUse cannot be null");
      }

      foreach (var tier in stats.Keys) {
        _stats[tier].StoredStats = stats[tier].ToDictionary(x => x.Type, x => x);
        _stats[tier].CalculatedStats = GetCalcStatsForPos(_role, careerStatProviders[tier]);

        _seasonStats[tier].StoredStats = seasonStats[tier].ToDictionary(x => x.Type, x => x);
        _seasonStats[tier].CalculatedStats = GetCalcStatsForPos(_role, seasonStatProviders[tier]);
      }

      if (oldEnergy > -1) {
        _record.Energy = oldEnergy;
      }

      if (oldForm > -1) {
        _record.Form = oldForm;
      }

      if (latestRecord != null) {
        foreach (var stat in latestRecord) {
          _record.AddStat(stat);
        }
      }

      if (smoothedRecord != null) {
        foreach (var stat in smoothedRecord) {
          _smoothedRecord.AddStat(stat);
        }
      }


      // Each record serves as the provider of its own calculated stats, so derived values such as
      // Average follow the raw values in that record.
      Player.GetCalcStatsForPos(_role, _record, LatestRecord);
      Player.GetCalcStatsForPos(_role, _smoothedRecord, SmoothedRecord);
      Player.GetCalcStatsForPos(_role, _lastMatchRecord, LastMatchRecord);

      foreach (var type in Player.InitStatsForPos[0]) {
        if (PlayerStat.IsRawStat(type)) {
          _lastMatchRecord.AddStat(new PlayerStat(type, 0));
        }
      }
    }

    public int Number { get; set; }
    public List<Equipment> EquipmentList { get; set; }

    /// <summary>
    /// Returns the first item whose type matches, or null when no item fills that slot.
    /// </summary>
    public Equipment GetEquipmentInSlot(EquipmentType equipmentType) {
      return EquipmentList.Find(e => e.EquipmentType == equipmentType);
    }

    public float EnergyIncreaseMultiplier { get; set; }
    public float EnergyDecreaseMultiplier { get; set; }
    public float FormIncreaseMultiplier { get; set; }
    public float FormDecreaseMultiplier { get; set; }

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer with ties to even, so an increment of 2.5 adds
    /// 2 and 3.5 adds 4. The early return and the Min keep a raw value already above the maximum
    /// from being pulled down by an increase.
    /// </summary>
    public void IncreaseEnergy(float increment) {
      if (Energy >= Constants.MaxEnergy) {
        return;
      }

      Energy = Mathf.Min(
          Constants.MaxEnergy,
          Energy + Convert.ToInt32(increment));
    }

    /// <summary>
    /// Starts from the raw energy rather than the capped getter, so with a maximum of 100, raw
    /// energy 120 and a decrease of 30 the result is 90, not 70. The setter already maps negative
    /// values to zero.
    /// </summary>
    public void DecreaseEnergy(float decrease) {
      Energy = EnergyUncapped - Convert.ToInt32(decrease);
      if (Energy < 0) {
        Energy = 0;
      }
    }

    // Form can be changed in game
    public void IncreaseFormInGame(float increment) {
      Form += Convert.ToInt32(increment * (1 + FormIncreaseMultiplier));
      if (Form > Constants.MaxForm) {
        Form = Constants.MaxForm;
      }
    }

    public void DecreaseFormInGame(float decrease) {
      Form -= Convert.ToInt32(decrease * (1 - FormDecreaseMultiplier));
      if (Form < 0) {
        Form = 0;
      }
    }

    /// <summary>
    /// Daily regain is scaled by the share of days one step covers: GamesToSkip 0 gives the full
    /// daily amount and GamesToSkip 1 gives half. The result is the larger of that amount and
    /// MaxEnergy times the summed EnergyRegainIncreaseEffect values. With a maximum of 100, a daily
    /// base of 0.1, GamesToSkip 1 and an effect sum of 0.08, the delta is max(5, 8), so 8 is added.
    /// </summary>
    public void RestoreEnergyOnDayAdvanced() {
      var extraRestoreEffectSum = CYVERAGameState
        .Instance
        .GetEffectValueSum<EnergyRegainIncreaseEffect>(null);
      var daysToUse = 1f / (CYVERAGameState.Instance.GamesToSkip + 1);
      var energyDelta = Constants.DailyBaseEnergyIncrease * Constants.MaxEnergy * daysToUse;
      IncreaseEnergy(
        Mathf.RoundToInt(
          Mathf.Max(
            energyDelta,
            Constants.MaxEnergy * extraRestoreEffectSum
          )));
    }

    public int Id {
      get { return _id; }
      set { _id = value; }
    }

    public string Name {
      get { return _name; }
      set { _name = value; }
    }

    public int Age {
      get { return _age; }
    }

    public ITeam Team {
      get { return _team; }
    }

    public PlayerRole Role {
      get { return _role; }

      set { _role = value; }
    }

    public SkinTone Tone { get; set; }

    /// <summary>
    /// Maps each role to its group; any role not matched above, such as the three outfield
    /// positions, falls to Outfielder.
    /// </summary>
    public PlayerRoleGroup RoleGroup {
      get {
        if (_role == PlayerRole.Pitcher) {
          return PlayerRoleGroup.Pitcher;
        }

        if (_role == PlayerRole.Catcher) {
          return PlayerRoleGroup.Catcher;
        }

        if (_role == PlayerRole.FirstBaseman ||
            _role == PlayerRole.SecondBaseman ||
            _role == PlayerRole.ThirdBaseman ||
            _role == PlayerRole.Shortstop) {
          return PlayerRoleGroup.Infielder;
        }

        if (_role == PlayerRole.DesignatedHitter) {
          return PlayerRoleGroup.DesignatedHitter;
        }

        return PlayerRoleGroup.Outfielder;
      }
    }

    /// <summary>
    /// Removes the player from the old team before joining the new one, and only then updates
    /// _team, so RemovePlayer still sees the old team reference. A null newTeam leaves the player
    /// without a team, after which tier lookups that use Team will fail.
    /// </summary>
    public void ChangeTeam(ITeam newTeam) {
      if (_team != null) {
        _team.RemovePlayer(this);
      }

      if (newTeam != null) {
        newTeam.AddPlayer(this);
      }

      _team = newTeam;
    }

    /// <summary>
    /// Copies only identity, team and role; skills, stats, energy and records stay as they are.
    /// </summary>
    public void Copy(IPlayer player) {
      _id = player.Id;
      _name = player.Name;
      _age = player.Age;
      _team = player.Team;
      _role = player.Role;
    }

    // Energy
    public int Energy {
      // Reads are capped at MaxEnergy while the stored value may exceed it; writes only clamp
      // negatives to zero.
      get { return Mathf.Min(Constants.MaxEnergy, _energy); }
      set {
        if (value < 0) {
          _energy = 0;
        } else {
          _energy = value;
        }
      }
    }

    // Some logic relies on being able to set energy above max energy
    public int EnergyUncapped {
      get { return _energy; }
    }

    public float EnergyTrainingBuff { get; set; }

    // Form
    public int Form {
      get { return Mathf.CeilToInt(Constants.MaxForm * 0.9f); }

      set { _form = Mathf.CeilToInt(Constants.MaxForm * 0.9f); }
    }

    public float FormTrainingBuff { get; set; }

    public bool InteractiveSim {
      get { return _interactiveSim; }
      set { _interactiveSim = value; }
    }

    // Performance
    public float PerformanceAvg {
      get { return _performanceAvg; }
    }

    public float PerformanceScoreLatest {
      get { return _performanceScoreLatest; }
    }

    public float PerformanceAvgSmoothed {
      get { return _performanceAvgSmoothed; }
    }

    public int PerformanceCount {
      get { return _performanceCount; }
    }

    /// <summary>
    /// Weighted average of effective skill levels, using the Promoter's requirement values for this
    /// player as weights divided by their total. Skills with a requirement of -1 or below are left
    /// out, as are the synthetic OVR, ENERGY and FORM types. For example, requirements of 2 and 3
    /// with a total of 5 and levels of 50 and 70 give 0.4 × 50 + 0.6 × 70 = 62. The result is
    /// reused until invalidCachedOVR is set again.
    /// </summary>
    private float OverallCalculation() {
      if (invalidCachedOVR) {
        var result = 0.0f;
        var weight = 0.0f;
        var totalWeight = Promoter.Instance.GetSkillRequirementSum(this);

        foreach (SkillType skillTypeOne in Enum.GetValues(typeof(SkillType))) {
          if (skillTypeOne != SkillType.OVR && skillTypeOne != SkillType.ENERGY &&
              skillTypeOne != SkillType.FORM) {
            var skillWeight = Promoter.Instance.GetSkillRequirementValue(this, skillTypeOne);
            if (skillWeight > -1) {
              weight = Promoter.Instance
                         .GetSkillRequirementValue(this, skillTypeOne) /
                  totalWeight;
              result += weight * GetSkill(skillTypeOne).ToEffectiveLevel();
            }
          }
        }

        cachedOVR = result;
        invalidCachedOVR = false;
      }

      return cachedOVR;
    }

    /// <summary>
    /// OVR, ENERGY and FORM are built as new Skill objects on every call, so changing them does not
    /// change the player. Any other missing skill is generated, stored and marks the cached rating
    /// as stale, so a read can grow the skill dictionary.
    /// </summary>
    public Skill GetSkill(SkillType type) {
      if (type == SkillType.OVR) {
        var ovrSkill = new Skill {
          Owner = this,
          Type = SkillType.OVR,
          RawValue = Convert.ToInt32(Skill.LevelToRawValue(OverallCalculation()))
        };
        return ovrSkill;
      }

      if (type == SkillType.ENERGY) {
        return new Skill {
          Owner = this, RawValue = _energy
        };
      }

      if (type == SkillType.FORM) {
        return new Skill {
          Owner = this, Type = SkillType.FORM, RawValue = Form
        };
      }

      if (!_skills.ContainsKey(type)) {
        Skill s = PlayerCreationStore.Instance.GenerateSkill(this, type);
        s.Owner = this;
        _skills.Add(type, s);
        invalidCachedOVR = true;
      }

      return _skills[type];
    }

    public void DestroySkills() {
      invalidCachedOVR = true;
      _skills.Clear();
    }

    public IDictionary<SkillType, Skill> Skills {
      get { return _skills; }
    }

    /// <summary>
    /// Always returns three skills; unknown groups fall back to the batting skills.
    /// </summary>
    public Skill[] GetSkillsInGroup(SkillGroupType skillGroup) {
      var skills = new Skill[3];

      switch (skillGroup) {
      case SkillGroupType.Batting:
        skills[0] = GetSkill(SkillType.CON);
        skills[1] = GetSkill(SkillType.POW);
        skills[2] = GetSkill(SkillType.VIS);
        break;
      case SkillGroupType.Pitching:
        skills[0] = GetSkill(SkillType.VEL);
        skills[1] = GetSkill(SkillType.CUR);
        skills[2] = GetSkill(SkillType.CTL);
        break;
      case SkillGroupType.Fielding:
        skills[0] = GetSkill(SkillType.CAT);
        skills[1] = GetSkill(SkillType.THR);
        skills[2] = GetSkill(SkillType.JMP);
        break;
      case SkillGroupType.Running:
        skills[0] = GetSkill(SkillType.SPD);
        skills[1] = GetSkill(SkillType.STL);
        skills[2] = GetSkill(SkillType.SLD);
        break;
      case SkillGroupType.Catching:
        skills[0] = GetSkill(SkillType.SIG);
        skills[1] = GetSkill(SkillType.RCV);
        skills[2] = GetSkill(SkillType.BLK);
        break;
      default:
        // Batting
        skills[0] = GetSkill(SkillType.CON);
        skills[1] = GetSkill(SkillType.POW);
        skills[2] = GetSkill(SkillType.VIS);
        break;
      }

      return skills;
    }

    /// <summary>
    /// Stored stats are checked before calculated ones. A type found in neither is added to the
    /// stored dictionary as zero, so reading an unknown stat creates it and later increments have a
    /// PlayerStat to write into.
    /// </summary>
    private IPlayerStat GetStatByTier(PlayerStatSet statSet, PlayerStatType type, Tier tier) {
      var storedStats = statSet.StoredStats;
      var calculatedStats = statSet.CalculatedStats;

      if (storedStats.ContainsKey(type)) {
        return storedStats[type];
      }

      if (calculatedStats.ContainsKey(type)) {
        return calculatedStats[type];
      }

      storedStats.Add(type, new PlayerStat(type, 0));
      return storedStats[type];
    }

    /// <summary>
    /// Uses the current team's tier, so the player must have a team.
    /// </summary>
    public IPlayerStat GetStat(PlayerStatType type) {
      return GetStatByTier(_stats[_team.TeamTier], type, _team.TeamTier);
    }

    public IPlayerStat GetStat(PlayerStatType type, Tier tier) {
      return GetStatByTier(_stats[tier], type, tier);
    }

    public IPlayerStat GetSeasonStat(PlayerStatType type) {
      return GetStatByTier(_seasonStats[_team.TeamTier], type, _team.TeamTier);
    }

    public IPlayerStat GetSeasonStat(PlayerStatType type, Tier tier) {
      return GetStatByTier(_seasonStats[tier], type, tier);
    }


    /// <summary>
    /// A zero amount returns early, so neither the stats nor the event change. In playoffs
    /// IncreaseStatValue leaves the career and season totals untouched and the event reports an
    /// increase of 0.
    /// </summary>
    public void IncrementStat(PlayerStatType type, float amount) {
      if (amount == 0) {
        return;
      }

      IncreaseStatValue(type, amount);

      // The event carries the totals after the increase and what the totals grew by.
      if (StatUpdated != null) {
        // The casts assume the stat is a stored PlayerStat; for a calculated type the as cast
        // yields null and reading Value throws.
        var newSeasonValue = (GetSeasonStat(type) as PlayerStat).Value;
        var newCareerValue = (GetStat(type) as PlayerStat).Value;
        StatUpdated(type, newSeasonValue, newCareerValue, SimManager.Instance.IsPlayoffs ? 0 : amount);
      }
    }

    /// <summary>
    /// Returns the live dictionary for the team's tier, so changes through it alter the player's
    /// stats.
    /// </summary>
    public IDictionary<PlayerStatType, IPlayerStat> StoredStats {
      get {
        var stats = _stats[Team.TeamTier].StoredStats;
        return stats;
      }
    }

    public IDictionary<PlayerStatType, IPlayerStat> StoredSeasonStats {
      get {
        var stats = _seasonStats[Team.TeamTier].StoredStats;
        return stats;
      }
    }

    public IEnumerable<IPlayerStat> Stats {
      get {
        var stats = _stats[Team.TeamTier].StoredStats;
        var calc = _stats[Team.TeamTier].CalculatedStats;

        return stats.Values.Concat(calc.Values);
      }
    }

    public IEnumerable<IPlayerStat> SeasonStats {
      get {
        var seasonStats = _seasonStats[Team.TeamTier].StoredStats;
        var seasonCalc = _seasonStats[Team.TeamTier].CalculatedStats;

        return seasonStats.Values.Concat(seasonCalc.Values);
      }
    }

    // Tier Specific Getters
    public IEnumerable<IPlayerStat> GetStatsByTier(Tier tier) {
      var stats = _stats[tier].StoredStats;
      var calc = _stats[tier].CalculatedStats;
      return stats.Values.Concat(calc.Values);
    }

    public PlayerStatSet GetStatProviderByTier(Tier tier) {
      return _stats[tier];
    }

    public IEnumerable<IPlayerStat> GetSeasonStatsByTier(Tier tier) {
      var seasonStats = _seasonStats[tier].StoredStats;
      var seasonCalc = _seasonStats[tier].CalculatedStats;
      return seasonStats.Values.Concat(seasonCalc.Values);
    }

    public PlayerStatSet GetSeasonStatProviderByTier(Tier tier) {
      return _seasonStats[tier];
    }

    /// <summary>
    /// Innings are counted in thirds, so repeated float additions drift, as in 0.333 + 0.333 +
    /// 0.334 reaching 1.0000001. A fractional part within 0.001 of a whole number is rounded away,
    /// giving exactly 1.
    /// </summary>
    private void IncreaseAndNormalizeStatValue(PlayerStat playerStat, float increase) {
      playerStat.Value += increase;
      float eps = playerStat.Value % 1; // get decimal part of value
      if (eps > 0.999f || eps < 0.001f) {
        playerStat.Value = Mathf.Round(playerStat.Value);
      }
    }

    /// <summary>
    /// Last-match and latest records always take the increase, while career and season totals for
    /// the team's tier change only outside playoffs. Innings stats go through the rounding helper;
    /// all others are added directly.
    /// </summary>
    public void IncreaseStatValue(PlayerStatType stat, float increase) {
      if (stat == PlayerStatType.InningsPitched || stat == PlayerStatType.InningsFielded) {
        IncreaseAndNormalizeStatValue(LastMatchRecord.GetStat(stat) as PlayerStat, increase);
        IncreaseAndNormalizeStatValue(LatestRecord.GetStat(stat) as PlayerStat, increase);

        if (!SimManager.Instance.IsPlayoffs) {
          IncreaseAndNormalizeStatValue(GetStat(stat) as PlayerStat, increase);
          IncreaseAndNormalizeStatValue(GetSeasonStat(stat) as PlayerStat, increase);
        }
      } else {
        (LastMatchRecord.GetStat(stat) as PlayerStat).Value += increase;
        (LatestRecord.GetStat(stat) as PlayerStat).Value += increase;
        if (!SimManager.Instance.IsPlayoffs) {
          (GetStat(stat) as PlayerStat).Value += increase;
          (GetSeasonStat(stat) as PlayerStat).Value += increase;
        }
      }
    }

    /// <summary>
    /// Writes the value to all four places without the playoff check that IncreaseStatValue
    /// applies.
    /// </summary>
    public void SetStatValue(PlayerStatType stat, float val) {
      (GetStat(stat) as PlayerStat).Value = val;
      (LatestRecord.GetStat(stat) as PlayerStat).Value = val;
      (LastMatchRecord.GetStat(stat) as PlayerStat).Value = val;
      (GetSeasonStat(stat) as PlayerStat).Value = val;
    }

    public StatRecord LastMatchRecord {
      get { return _lastMatchRecord; }
    }

    public StatRecord LatestRecord {
      get { return _record; }
    }

    public StatRecord SmoothedRecord {
      get { return _smoothedRecord; }
    }

    /// <summary>
    /// Adds the score weighted by the entry in PromotionLeagueStatWeight at the team tier's numeric
    /// value and counts one more game; UpdateSmoothedPerformance later divides the sum by that
    /// count.
    /// </summary>
    public void IncreasePerformanceScore(float performanceScore) {
      _performanceCount++;
      _performanceScoreLatest += performanceScore * Promoter
                                                    .PromotionLeagueStatWeight[
                                                        (int) _team.TeamTier];
    }

    /// <summary>
    /// Stats are blended before performance, both with the same weight on old values.
    /// </summary>
    public void UpdateSmoothedRecords(float fractionOld) {
      UpdateSmoothedStats(fractionOld);

      UpdateSmoothedPerformance(fractionOld);
    }

    /// <summary>
    /// Blends the mean latest score into the smoothed average; with no counted games it returns
    /// early, which avoids dividing by zero. For example, old 0.25, fractionOld 0.6, sum 3 over 4
    /// games gives 0.25 × 0.6 + 0.75 × 0.4 = 0.45.
    /// </summary>
    private void UpdateSmoothedPerformance(float fractionOld) {
      if (_performanceCount == 0) {
        return;
      }

      _performanceAvgSmoothed = _performanceAvgSmoothed * fractionOld +
          _performanceScoreLatest / _performanceCount * (1 - fractionOld);
    }

    /// <summary>
    /// For each raw stat in the latest record, the smoothed value becomes old × fractionOld +
    /// latest × (1 − fractionOld); the fraction is clamped to 0–1 first. A type not yet in the
    /// smoothed record is added with the latest value whatever the weight.
    /// </summary>
    private void UpdateSmoothedStats(float fractionOld) {
      fractionOld = Mathf.Clamp(fractionOld, 0f, 1f);

      foreach (var stat in LatestRecord.Stats.Values) {
        if (!PlayerStat.IsRawStat(stat.Type)) {
          continue;
        }

        var latestValue = stat.Value;

        var oldValue = 0f;
        if (SmoothedRecord.Stats.ContainsKey(stat.Type)) {
          var oldStat = SmoothedRecord.GetStat(stat.Type);

          oldValue = oldStat.Value;

          var newValue = oldValue * fractionOld + latestValue * (1 - fractionOld);

          (oldStat as PlayerStat).Value = newValue;
        } else {
          var newStat = new PlayerStat(stat.Type, stat.Value);
          SmoothedRecord.AddStat(newStat);
        }
      }
    }

    /// <summary>
    /// Counts the human player's team games this month that are no longer scheduled and uses the
    /// count to pick the weight. The first game gives fractionOld 1, keeping old values; the third
    /// gives 1 − 2/5 = 0.6; the sixth and any later game give 0, replacing old values. With no such
    /// games nothing is smoothed.
    /// </summary>
    public void CalculateAndSmoothRecords(BallGameDate date) {
      var team = CYVERAGameState.Instance.HumanPlayer.Team;

      var games = DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(team.Id);

      games = games.FindAll(bg => bg.Status != BallGameStatus.Scheduled && bg.Date.Month == date.Month);

      var idx = games.Count;

      if (idx > 0 && idx <= StatSmoothingDays) {
        var fractionOld = 1f - (float) (idx - 1) / (StatSmoothingDays - 1);
        UpdateSmoothedRecords(fractionOld);
      } else if (idx != 0) {
        UpdateSmoothedRecords(0f);
      }
    }

    /// <summary>
    /// Only raw stats are zeroed; calculated stats follow from them through the record.
    /// </summary>
    public void ResetLatestRecord() {
      foreach (var stat in LatestRecord.Stats.Values) {
        if (!PlayerStat.IsRawStat(stat.Type)) {
          continue;
        }

        (stat as PlayerStat).Value = 0;
      }
    }

    public void ResetLatestPerformanceScore() {
      _performanceScoreLatest = 0;
      _performanceCount = 0;
    }

    /// <summary>
    /// Same reset as ResetLatestRecord, applied to the last-match record.
    /// </summary>
    public void ResetLastMatchRecord() {
      foreach (var stat in LastMatchRecord.Stats.Values) {
        if (!PlayerStat.IsRawStat(stat.Type)) {
          continue;
        }

        (stat as PlayerStat).Value = 0;
      }
    }

    /// <summary>
    /// Clears raw season stats in every tier, leaving career totals alone.
    /// </summary>
    public void ResetSeasonStats() {
      foreach (Tier tier in Enum.GetValues(typeof(Tier))) {
        foreach (var stat in GetSeasonStatsByTier(tier)) {
          if (!PlayerStat.IsRawStat(stat.Type)) {
            continue;
          }

          (stat as PlayerStat).Value = 0;
        }
      }
    }

    /// <summary>
    /// A player counts as MVP when his player-of-game total for the tier is above 20 percent of all
    /// games returned for his team. With 40 games the threshold is 8, so 9 or more is needed; the
    /// stat value is truncated to an integer first.
    /// </summary>
    public bool IsSeasonMVP(Tier tier) {
      var playerOfGame = (int) GetSeasonStat(PlayerStatType.PlayerOfGame, tier).Value;
      var count = _team.GetBallGames().Count();

      float POG_PERCENT = 0.2f;

      if (playerOfGame > (count * POG_PERCENT)) {
        return true;
      }

      return false;
    }
  }
}
