/*
 * A value type carrying five float weights. It offers component-wise Add, Subtract and Scale,
 * which build and return a new struct and leave both operands as they were. Range gives the sum of
 * the five fields, and ToArray lists them as Out, Walk, HitBall, HitByPitch, WildPitch.
 */
using System;

namespace ObjectPersistence
{
    public struct AtBatWeight : IWeight<AtBatWeight>
    {
        public float Out;
        public float Walk;
        public float HitBall;
        public float HitByPitch;
        public float WildPitch;
        /// <summary>
        /// The array follows field declaration order, so index 0 is Out and index 4 is WildPitch,
        /// and callers can depend on those positions.
        /// </summary>
        public float[] ToArray()
        {
            return new[] { Out, Walk, HitBall, HitByPitch, WildPitch };
        }

        public string ToDebugString()
        {
            return "Out: " + Out + " - Walk: " + Walk + " - HitBall: " + HitBall + " - HitByPitch: " + HitByPitch + " - WildPitch: " + WildPitch;
        }

        /// <summary>
        /// The result is a plain sum and is not normalized. For example, weights 2, 1, 5, 0.5 and
        /// 0.5 give 9. Subtract can produce negative fields, so the sum can be zero or negative.
        /// </summary>
        public float Range()
        {
            return Out + Walk + HitBall + HitByPitch + WildPitch;
        }

        public AtBatWeight Add(AtBatWeight value)
        {
            AtBatWeight result = new AtBatWeight();
            result.Out = Out + value.Out;
            result.Walk = Walk + value.Walk;
            result.HitBall = HitBall + value.HitBall;
            result.HitByPitch = HitByPitch + value.HitByPitch;
            result.WildPitch = WildPitch + value.WildPitch;
            return result;
        }

        public AtBatWeight Subtract(AtBatWeight value)
        {
            AtBatWeight result = new AtBatWeight();
            result.Out = Out - value.Out;
            result.Walk = Walk - value.Walk;
            result.HitBall = HitBall - value.HitBall;
            result.HitByPitch = HitByPitch - value.HitByPitch;
            result.WildPitch = WildPitch - value.WildPitch;
            return result;
        }

        /// <summary>
        /// Each field is multiplied by the same factor. Scaling by 0.5 halves every weight and so
        /// halves Range.
        /// </summary>
        public AtBatWeight Scale(float value)
        {
            AtBatWeight result = new AtBatWeight();
            result.Out = Out * value;
            result.Walk = Walk * value;
            result.HitBall = HitBall * value;
            result.HitByPitch = HitByPitch * value;
            result.WildPitch = WildPitch * value;
            return result;
        }
    }
}
