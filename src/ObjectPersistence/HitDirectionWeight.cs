/*
 * Holds five float weights for hit direction, from far left to far right. It offers a sum and an
 * ordered array view but no arithmetic.
 */
using UnityEngine;

namespace ObjectPersistence
{
    public class HitDirectionWeight
    {
        public float FarLeft;
        public float Left;
        public float Center;
        public float Right;
        public float FarRight;

        public float Range()
        {
            return FarLeft + Left + Center + Right + FarRight;
        }

        public float[] ToArray()
        {
            return new[]
            {
                FarLeft, Left, Center, Right, FarRight
            };
        }
    }
	
}
