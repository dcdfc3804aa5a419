/*
 * Lets the tier factor table compare SkillTierKey entries through the key's == operator, with
 * hashing taken from its GetHashCode, so the two must stay consistent.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
    public class SkillTierKeyComparer : IEqualityComparer<SkillTierKey> {
        public SkillTierKeyComparer() {

        }

        public Boolean Equals(SkillTierKey objLeft, SkillTierKey objRight) {
            return objLeft == objRight;
        }

        /// <summary>
        /// Matches identical references first, then asks whichever argument is a key to test the
        /// other.
        /// </summary>
        public new Boolean Equals(object objLeft, object objRight) {
            return object.ReferenceEquals(objLeft, objRight) ?
                true : (objLeft is SkillTierKey && (objLeft as SkillTierKey).Equals(objRight) ||
                        objRight is SkillTierKey && (objRight as SkillTierKey).Equals(objLeft));
        }

        public Int32 GetHashCode(SkillTierKey obj) {
            return obj.GetHashCode();
        }
    }
}
