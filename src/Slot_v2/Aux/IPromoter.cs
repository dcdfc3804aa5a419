/*
 * Contract for scoring an IPlayer: skill and stat averages, a promotion score, a selected Tier and
 * that tier's percentage, each computed per player.
 */
using ObjectPersistence;

namespace Slot_v2.Aux
{
    public interface IPromoter
    {
        float GetSkillScoreAverage(IPlayer player);
        float GetStatScoreAverage(IPlayer player);
        float GetPromotionScore(IPlayer player);
        Tier SelectTier(IPlayer player);
        float GetSelectedTierPercentage(IPlayer player);
    }
}
