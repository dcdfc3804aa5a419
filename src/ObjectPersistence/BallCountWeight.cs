/*
 * Holds four float weights, one per ball count from none to three, and combines them
 * component-wise. Each arithmetic method returns a new instance and leaves both operands
 * unchanged.
 */
using System;
using UnityEngine;

namespace ObjectPersistence
{
    public class BallCountWeight : IWeight<BallCountWeight>
    {
        public float None = 0;
        public float One = 0;
        public float Two = 0;
        public float Three = 0;
        
        /// <summary>
        /// Sums the four weights, so None 1, One 2, Two 3 and Three 4 return 10.
        /// </summary>
        public float Range()
        {
            return None + One + Two + Three;

        }

        /// <summary>
        /// The element order is None, One, Two, Three, matching the field order, so each array
        /// index equals its ball count.
        /// </summary>
        public float[] ToArray()
        {
            return new[] {None, One, Two, Three};
        }

        public BallCountWeight Add(BallCountWeight value)
        {
            return new BallCountWeight
            {
                None = this.None + value.None,
                One = this.One + value.One,
                Two = this.Two + value.Two,
                Three = this.Three + value.Three
            };
        }

        /// <summary>
        /// A component goes negative when the argument's component is larger than this instance's.
        /// </summary>
        public BallCountWeight Subtract(BallCountWeight value)
        {
            return new BallCountWeight
            {
                None = this.None - value.None,
                One = this.One - value.One,
                Two = this.Two - value.Two,
                Three = this.Three - value.Three
            };
        }

        public BallCountWeight Scale(float value)
        {
            return new BallCountWeight
            {
                None = this.None * value,
                One = this.One * value,
                Two = this.Two * value,
                Three = this.Three * value
            };
        }
    }
}
