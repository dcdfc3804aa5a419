/*
 * A value type with three float weights and component-wise Add, Subtract and Scale, each of which
 * returns a new struct. Range sums the three fields, and ToArray lists them in None, One, Two
 * order.
 */
using System;

namespace ObjectPersistence
{
    public struct StrikeCountWeight : IWeight<StrikeCountWeight>
    {
        public float None;
        public float One;
        public float Two;
        public float[] ToArray()
        {
            return new[] { None, One, Two };
        }
        /// <summary>
        /// A plain sum that is not normalized. For example, weights 3, 2 and 1 give 6. Subtract can
        /// drive it to zero or below.
        /// </summary>
        public float Range()
        {
            return None + One + Two;
        }
        public StrikeCountWeight Add(StrikeCountWeight value)
        {
            StrikeCountWeight result = new StrikeCountWeight();
            result.None = None + value.None;
            result.One = One + value.One;
            result.Two = Two + value.Two;
            return result;
        }

        public StrikeCountWeight Subtract(StrikeCountWeight value)
        {
            StrikeCountWeight result = new StrikeCountWeight();
            result.None = None - value.None;
            result.One = One - value.One;
            result.Two = Two - value.Two;
            return result;
        }

        /// <summary>
        /// Every field is multiplied by the same factor, so Range scales by that factor as well.
        /// Scaling 3, 2, 1 by 2 gives 6, 4, 2 and a Range of 12.
        /// </summary>
        public StrikeCountWeight Scale(float value)
        {
            StrikeCountWeight result = new StrikeCountWeight();
            result.None = None * value;
            result.One = One * value;
            result.Two = Two * value;
            return result;
        }
    }
}
