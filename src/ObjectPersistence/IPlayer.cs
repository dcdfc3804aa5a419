/*
 * Everything the simulation asks of a player: identity and team, equipment slots, energy and form
 * with their buffs and their up and down multipliers, skills, and stats kept per Tier and per
 * season together with performance records. The effects shown here use it only through the skill
 * lookups and the form and energy increases.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
    public interface IPlayer
    {
        event PlayerStatUpdated StatUpdated;
        int Id { get; set; }
        string Name { get; set; }
        int Age { get; }
        int Number { get; set; }
        Handedness Hand { get; set; }
        SkinTone Tone { get; set; }
        ITeam Team { get; }
        PlayerRole Role { get; set; }
        PlayerRoleGroup RoleGroup { get; }
        /// <summary>
        /// Team is read-only; moving a player goes through ChangeTeam.
        /// </summary>
        void ChangeTeam(ITeam newTeam);
        void Copy(IPlayer player);
        bool InvalidCachedOVR { get; set; }
        bool InteractiveSim { get; set; }
        List<Equipment> EquipmentList { get; set; }
        Equipment GetEquipmentInSlot(EquipmentType equipmentType);
        int Energy { get; set; }
        int EnergyUncapped { get; }
        int Form { get; set; }
        float EnergyTrainingBuff { get; set; }
        float FormTrainingBuff { get; set; }
        float EnergyIncreaseMultiplier { get; set; }
        float EnergyDecreaseMultiplier { get; set; }
        float FormIncreaseMultiplier { get; set; }
        float FormDecreaseMultiplier { get; set; }
        void IncreaseEnergy(float increment);
        void DecreaseEnergy(float decrease);
        /// <summary>
        /// PlayerStateBoostEffect calls IncreaseFormInGame and IncreaseEnergy with fractions of
        /// Constants.MaxForm and Constants.MaxEnergy.
        /// </summary>
        void IncreaseFormInGame(float increment);
        void DecreaseFormInGame(float decrease);
        void RestoreEnergyOnDayAdvanced();
        float PerformanceAvg { get; }
        float PerformanceScoreLatest { get; }
        float PerformanceAvgSmoothed { get; }
        int PerformanceCount { get; }
        /// <summary>
        /// The skill effects resolve targets through GetSkill, GetSkillsInGroup and Skills, then
        /// change Boost and Buff on the returned Skill objects; AbstractEffect drops a null result
        /// from GetSkill.
        /// </summary>
        Skill GetSkill(SkillType type);
        void DestroySkills();
        IDictionary<SkillType, Skill> Skills { get; }
        Skill[] GetSkillsInGroup(SkillGroupType skillGroup);
        void InitializeStatsForPosition();
        /// <summary>
        /// Hands over every stat set at once: per-tier stats, the calculated stats to use, the
        /// latest and smoothed records, per-tier season stats, and the previous energy and form.
        /// </summary>
        void SetupStats(Dictionary<Tier, IPlayerStat[]> stats, Dictionary<PlayerStatType, IPlayerStat> calcStatsToUse,
            IPlayerStat[] latestRecord, IPlayerStat[] smoothedRecord, Dictionary<Tier, IPlayerStat[]> seasonStats, int oldEnergy, int oldForm);
        /// <summary>
        /// Each stat read comes with and without a Tier argument, for both regular and season
        /// stats.
        /// </summary>
        IPlayerStat GetStat(PlayerStatType type);
        IPlayerStat GetStat(PlayerStatType type, Tier tier);
        IPlayerStat GetSeasonStat(PlayerStatType type);
        IPlayerStat GetSeasonStat(PlayerStatType type, Tier tier);
        void IncrementStat(PlayerStatType type, float amount);
        IDictionary<PlayerStatType, IPlayerStat> StoredStats { get; }
        IDictionary<PlayerStatType, IPlayerStat> StoredSeasonStats { get; }
        IEnumerable<IPlayerStat> Stats { get; }
        IEnumerable<IPlayerStat> SeasonStats { get; }
        IEnumerable<IPlayerStat> GetStatsByTier(Tier tier);
        PlayerStatSet GetStatProviderByTier(Tier tier);
        IEnumerable<IPlayerStat> GetSeasonStatsByTier(Tier tier);
        PlayerStatSet GetSeasonStatProviderByTier(Tier tier);
        void IncreaseStatValue(PlayerStatType stat, float increase);
        void SetStatValue(PlayerStatType stat, float val);
        StatRecord LastMatchRecord { get; }
        StatRecord LatestRecord { get; }
        StatRecord SmoothedRecord { get; }
        void IncreasePerformanceScore(float performanceScore);
        void UpdateSmoothedRecords(float fractionOld);
        void CalculateAndSmoothRecords(BallGameDate date);
        void ResetLatestRecord();
        void ResetLatestPerformanceScore();
        void ResetLastMatchRecord();
        void ResetSeasonStats();
        bool IsSeasonMVP(Tier tier);
    }
}
