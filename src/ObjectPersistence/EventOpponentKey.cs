/*
 * Provides a key that pairs a role with an in-game event and compares by value, so Dictionary and
 * HashSet treat separately built instances with the same values as one entry. GetHashCode picks
 * the bucket, Equals(object) forwards to the typed Equals to confirm the match, and the operators
 * route through the same check.
 */
using System;

namespace ObjectPersistence
{
    /// <summary>
    /// Early attempts to combine non-scalar values in LINQ queries
    /// for use with Dictionary and HashSet collection types failed.
    /// As a work-around, this structure merely contains the
    /// Role and InGameEvent fields, but provides the necessary
    /// overrides to override default dictionary and hashset key
    /// comparison functions.
    /// </summary>
    public class EventOpponentKey : IEquatable<EventOpponentKey>
    {
        /// <summary>
        /// Both fields are public and mutable, so changing one after the key is stored in a
        /// Dictionary or HashSet changes its hash and the entry can no longer be found.
        /// </summary>
        public FieldRole Role;
        public InGameEvent InGameEvent;

        public EventOpponentKey() { }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal keys always get equal hashes; any field
            // added to Equals must be added here too.
            return (
                this.Role.GetHashCode() ^
                this.InGameEvent.GetHashCode()
            );
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as EventOpponentKey);
        }

        public bool Equals(EventOpponentKey obj)
        {
            return (
                (!object.ReferenceEquals(obj, null)) &&
                (this.Role == obj.Role) &&
                (this.InGameEvent == obj.InGameEvent)
            );
        }

        public static bool operator ==(EventOpponentKey objLeft, EventOpponentKey objRight)
        {
            // ReferenceEquals makes two nulls equal, and a null left operand with a non-null right
            // is unequal; a non-null left operand defers to Equals, which rejects a null right.
            return (
                object.ReferenceEquals(objLeft, objRight) ||
                (!object.ReferenceEquals(objLeft, null) && objLeft.Equals(objRight))
            );
        }

        public static bool operator !=(EventOpponentKey objLeft, EventOpponentKey objRight)
        {
            return (!(objLeft == objRight));
        }
    }
}
