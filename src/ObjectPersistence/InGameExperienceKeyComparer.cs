/*
 * Supplies key comparison for the base experience table, using InGameExperienceKey's == operator
 * for equality and its GetHashCode for hashing; lookups work only if those agree.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
    public class InGameExperienceKeyComparer : IEqualityComparer<InGameExperienceKey> {
        public InGameExperienceKeyComparer() {

        }

        public Boolean Equals(InGameExperienceKey objLeft, InGameExperienceKey objRight) {
            return objLeft == objRight;
        }

        /// <summary>
        /// The same reference means equal; otherwise a key on either side decides through its own
        /// Equals.
        /// </summary>
        public new Boolean Equals(object objLeft, object objRight) {
            return object.ReferenceEquals(objLeft, objRight) ?
                true : (objLeft is InGameExperienceKey && (objLeft as InGameExperienceKey).Equals(objRight) ||
                        objRight is InGameExperienceKey && (objRight as InGameExperienceKey).Equals(objLeft));
        }

        public Int32 GetHashCode(InGameExperienceKey obj) {
            return obj.GetHashCode();
        }
    }
}
