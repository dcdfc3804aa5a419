/*
 * Lets EventOpponentKey dictionaries compare keys through the key type itself: the typed Equals
 * uses its == operator and hashing uses its GetHashCode, so those two must agree.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
    public class EventOpponentKeyComparer : IEqualityComparer<EventOpponentKey> {
        public EventOpponentKeyComparer() {

        }

        public Boolean Equals(EventOpponentKey objLeft, EventOpponentKey objRight) {
            return objLeft == objRight;
        }

        /// <summary>
        /// Equal when both are the same reference; otherwise equal when either side is a key whose
        /// own Equals accepts the other.
        /// </summary>
        public new Boolean Equals(object objLeft, object objRight) {
            return object.ReferenceEquals(objLeft, objRight) ?
                true : (objLeft is EventOpponentKey && (objLeft as EventOpponentKey).Equals(objRight) ||
                        objRight is EventOpponentKey && (objRight as EventOpponentKey).Equals(objLeft));
        }

        public Int32 GetHashCode(EventOpponentKey obj) {
            return obj.GetHashCode();
        }
    }
}
