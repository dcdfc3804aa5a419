/*
 * Pairs an integer level with a value of any type T.
 */
using UnityEngine;

namespace ObjectPersistence
{
    public struct LevelValue<T>
    {
        public LevelValue(int level, T value)
        {
            Level = level;
            Value = value;
        }

        public int Level;
        public T Value;
    }
}
