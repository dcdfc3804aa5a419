/*
 * Combines skill, league name and player role into one key that compares by value for Dictionary
 * and HashSet lookups. GetHashCode chooses the bucket from all three fields, and Equals(object)
 * forwards to the typed Equals for the field-by-field match. The operators use the same test, so
 * direct key comparisons agree with the collections.
 */
using System;

namespace ObjectPersistence
{
    /// <summary>
    /// Early attempts to combine non-scalar values in LINQ queries
    /// for use with Dictionary and HashSet collection types failed.
    /// As a work-around, this structure merely contains the
    /// Skill, League and Role fields, but provides the necessary
    /// overrides to override default dictionary and hashset key
    /// comparison functions.
    /// </summary>
    public class SkillPositionKey : IEquatable<SkillPositionKey>
    {
        public SkillType Skill;
        /// <summary>
        /// May be null: GetHashCode maps a null league to 0, and Equals treats two null leagues as
        /// equal, so such keys still match each other.
        /// </summary>
        public string League;
        public PlayerRole Role;

        public SkillPositionKey() { }

        public override int GetHashCode()
        {
            // Covers the same three fields as Equals, so equal keys always hash alike; the null
            // check keeps hashing from throwing when League is unset.
            return (
                this.Skill.GetHashCode() ^
                ((this.League == null) ? 0 : this.League.GetHashCode()) ^
                this.Role.GetHashCode()
            );
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SkillPositionKey);
        }

        public bool Equals(SkillPositionKey obj)
        {
            // String == compares League by ordinal value, so separately built strings with the
            // same characters match.
            return (
                (!object.ReferenceEquals(obj, null)) &&
                (this.Role == obj.Role) &&
                (this.League == obj.League) &&
                (this.Skill == obj.Skill)
            );
        }

        public static bool operator ==(SkillPositionKey objLeft, SkillPositionKey objRight)
        {
            // Two null operands are equal through ReferenceEquals; otherwise a non-null left
            // operand decides through Equals.
            return (
                object.ReferenceEquals(objLeft, objRight) ||
                (!object.ReferenceEquals(objLeft, null) && objLeft.Equals(objRight))
            );
        }

        public static bool operator !=(SkillPositionKey objLeft, SkillPositionKey objRight)
        {
            return (!(objLeft == objRight));
        }
    }
}
