/*
 * Holds six float weights for hit depth categories and supports component-wise add, subtract and
 * scale, plus a readable debug dump. Being a struct, it is copied on assignment. Each arithmetic
 * method builds a fresh value instead of modifying the receiver, so its result must be assigned to
 * be kept.
 */
using UnityEngine;

namespace ObjectPersistence
{
    public struct HitDepthWeight : IWeight<HitDepthWeight>
    {
        public float Bunt;
        public float Infield;
        public float Outfield;
        public float DeepOutfield;
        public float HomeRun;
        public float PopFly;

        /// <summary>
        /// Labels each field in declaration order; the home run label is spelled Homerun.
        /// </summary>
        public string ToDebugString()
        {
            return "Bunt: " + Bunt
                   + " - Infield: " + Infield
                   + " - Outfield: " + Outfield
                   + " - DeepOutfield: " + DeepOutfield
                   + " - Homerun: " + HomeRun
                   + " - PopFly: " + PopFly;
        }

        /// <summary>
        /// Sums all six weights, so Bunt 1 and Outfield 3 with the rest zero return 4.
        /// </summary>
        public float Range()
        {
            return Bunt + Infield + Outfield + DeepOutfield + HomeRun + PopFly;
        }

        /// <summary>
        /// The order is Bunt, Infield, Outfield, DeepOutfield, HomeRun, PopFly, the same as in
        /// Range and ToDebugString.
        /// </summary>
        public float[] ToArray()
        {
            return new[]
            {
                Bunt, Infield, Outfield, DeepOutfield, HomeRun, PopFly
            };
        }

        public HitDepthWeight Add(HitDepthWeight value)
        {
            return new HitDepthWeight
            {
                Bunt = this.Bunt + value.Bunt,
                Infield = this.Infield + value.Infield,
                Outfield = this.Outfield + value.Outfield,
                DeepOutfield = this.DeepOutfield + value.DeepOutfield,
                HomeRun = this.HomeRun + value.HomeRun,
                PopFly = this.PopFly + value.PopFly
            };
        }

        public HitDepthWeight Subtract(HitDepthWeight value)
        {
            return new HitDepthWeight()
            {
                Bunt = this.Bunt - value.Bunt,
                Infield = this.Infield - value.Infield,
                Outfield = this.Outfield - value.Outfield,
                DeepOutfield = this.DeepOutfield - value.DeepOutfield,
                HomeRun = this.HomeRun - value.HomeRun,
                PopFly = this.PopFly - value.PopFly
            };
        }

        /// <summary>
        /// Multiplies every field by the factor, so Scale(2) turns Infield 1.5 into 3, and a factor
        /// of 0 zeroes all weights.
        /// </summary>
        public HitDepthWeight Scale(float value)
        {
            return new HitDepthWeight()
            {
                Bunt = this.Bunt*value,
                Infield = this.Infield*value,
                Outfield = this.Outfield*value,
                DeepOutfield = this.DeepOutfield*value,
                HomeRun = this.HomeRun*value,
                PopFly = this.PopFly*value
            };
        }
    }
}
