/*
 * The tier is stored as the effect's target, so both constructors parse it the same way, ignoring
 * case and throwing for a name that is not a Tier; the value is always 0. Remove releases the lock
 * for the same minimumTier that Apply locked, so the field must not change in between.
 */
using System;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Holds a tier lock while active, so the player stays at or above minimumTier.
    /// </summary>
    public class PreventDemotionEffect : AbstractEffect
    {
        public Tier minimumTier;

        public PreventDemotionEffect(string tierName, int durabilityAmount, string durabilityType)
            : base(0f, tierName, MakeDurability(durabilityAmount, durabilityType))
        {
            minimumTier = (Tier)Enum.Parse(typeof(Tier), tierName, true);
        }

        public PreventDemotionEffect(XElement element) : base(element)
        {
            minimumTier = (Tier)Enum.Parse(typeof(Tier), m_target, true);
        }

        public override EffectType EffectType { get { return EffectType.PreventDemotionEffect; } }

        protected override void OnApply()
        {
            Promoter.GetInstance().ApplyTierLock(minimumTier);
        }

        protected override void OnRemove()
        {
            Promoter.GetInstance().RemoveTierLock(minimumTier);
        }
    }
}
