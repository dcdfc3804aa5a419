/*
 * Defines key equality for the position factor table using SkillPositionKey's own == operator and
 * GetHashCode; these must agree for dictionary lookups to find entries.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
    public class SkillPositionKeyComparer : IEqualityComparer<SkillPositionKey> {
        public SkillPositionKeyComparer() {

        }

        public Boolean Equals(SkillPositionKey objLeft, SkillPositionKey objRight) {
            return objLeft == objRight;
        }

        /// <summary>
        /// Returns true for one shared reference; otherwise a key argument compares itself with the
        /// other.
        /// </summary>
        public new Boolean Equals(object objLeft, object objRight) {
            return object.ReferenceEquals(objLeft, objRight) ?
                true : (objLeft is SkillPositionKey && (objLeft as SkillPositionKey).Equals(objRight) ||
                        objRight is SkillPositionKey && (objRight as SkillPositionKey).Equals(objLeft));
        }

        public Int32 GetHashCode(SkillPositionKey obj) {
            return obj.GetHashCode();
        }
    }
}
