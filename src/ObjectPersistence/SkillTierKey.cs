/*
 * Pairs a skill with a tier as a value-compared key for Dictionary and HashSet. GetHashCode
 * selects the bucket, Equals(object) casts and forwards to the typed Equals, and the operators
 * reuse that test so direct comparisons match collection lookups.
 */
using System;

namespace ObjectPersistence
{
    /// <summary>
    /// Early attempts to combine non-scalar values in LINQ queries
    /// for use with Dictionary and HashSet collection types failed.
    /// As a work-around, this structure merely contains the
    /// Skill and Tier fields, but provides the necessary
    /// overrides to override default dictionary and hashset key
    /// comparison functions.
    /// </summary>
    public class SkillTierKey : IEquatable<SkillTierKey>
    {
        /// <summary>
        /// These fields are public and mutable, so altering either while the key sits in a
        /// collection changes its hash and strands the entry.
        /// </summary>
        public SkillType Skill;
        public Tier Tier;

        public SkillTierKey() { }

        public override int GetHashCode()
        {
            // Combines only the fields that Equals compares, so equal keys always share a hash; if
            // both fields hash to the same number, the result is 0 and Equals tells the keys
            // apart.
            return (
                this.Skill.GetHashCode() ^
                this.Tier.GetHashCode()
            );
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SkillTierKey);
        }

        public bool Equals(SkillTierKey obj)
        {
            return (
                (!object.ReferenceEquals(obj, null)) &&
                (this.Skill == obj.Skill) &&
                (this.Tier == obj.Tier)
            );
        }

        public static bool operator ==(SkillTierKey objLeft, SkillTierKey objRight)
        {
            // A null left operand never reaches Equals, so comparing null keys with == or != does
            // not throw.
            return (
                object.ReferenceEquals(objLeft, objRight) ||
                (!object.ReferenceEquals(objLeft, null) && objLeft.Equals(objRight))
            );
        }

        public static bool operator !=(SkillTierKey objLeft, SkillTierKey objRight)
        {
            return (!(objLeft == objRight));
        }
    }
}
