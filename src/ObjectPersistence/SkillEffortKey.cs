/*
 * Gives a skill and effort pairing value-based equality so it can serve as a Dictionary or HashSet
 * key. GetHashCode chooses the bucket, and Equals(object) forwards to the typed overload to
 * compare Skill and Effort.
 */
using System;

namespace ObjectPersistence
{
    /// <summary>
    /// Early attempts to combine non-scalar values in LINQ queries
    /// for use with Dictionary and HashSet collection types failed.
    /// As a work-around, this structure merely contains the
    /// Skill and Effort fields, but provides the necessary
    /// overrides to override default dictionary and hashset key
    /// comparison functions.
    /// </summary>
    public class SkillEffortKey
    {
        public SkillType Skill;
        public int Effort;

        public SkillEffortKey() { }

        public override int GetHashCode()
        {
            // XOR ignores field order and cancels equal hashes: an Effort of 3 contributes 3
            // because an int hashes to itself, so a Skill hashing to 3 gives 0, and Equals then
            // tells such keys apart.
            return (
                this.Skill.GetHashCode() ^
                this.Effort.GetHashCode()
            );
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SkillEffortKey);
        }

        /// <summary>
        /// A null argument returns false instead of throwing, which lets Equals(object) pass along
        /// the null from a failed as-cast.
        /// </summary>
        public bool Equals(SkillEffortKey obj)
        {
            return (
                (!object.ReferenceEquals(obj, null)) &&
                (this.Skill == obj.Skill) &&
                (this.Effort == obj.Effort)
            );
        }

        public static bool operator ==(SkillEffortKey objLeft, SkillEffortKey objRight)
        {
            // Checking ReferenceEquals first returns true for two nulls and avoids calling Equals
            // on a null left operand.
            return (
                object.ReferenceEquals(objLeft, objRight) ||
                (!object.ReferenceEquals(objLeft, null) && objLeft.Equals(objRight))
            );
        }

        public static bool operator !=(SkillEffortKey objLeft, SkillEffortKey objRight)
        {
            return (!(objLeft == objRight));
        }
    }
}
