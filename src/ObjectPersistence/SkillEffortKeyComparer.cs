/*
 * Compares SkillEffortKey values for the effort factor table by delegating to the key's ==
 * operator and GetHashCode, which must be consistent for lookups to succeed.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
    public class SkillEffortKeyComparer : IEqualityComparer<SkillEffortKey> {
        public SkillEffortKeyComparer() {

        }

        public Boolean Equals(SkillEffortKey objLeft, SkillEffortKey objRight) {
            return objLeft == objRight;
        }

        /// <summary>
        /// Identical references match; otherwise whichever argument is a key tests the other with
        /// Equals.
        /// </summary>
        public new Boolean Equals(object objLeft, object objRight) {
            return object.ReferenceEquals(objLeft, objRight) ?
                true : (objLeft is SkillEffortKey && (objLeft as SkillEffortKey).Equals(objRight) ||
                        objRight is SkillEffortKey && (objRight as SkillEffortKey).Equals(objLeft));
        }

        public Int32 GetHashCode(SkillEffortKey obj) {
            return obj.GetHashCode();
        }
    }
}
