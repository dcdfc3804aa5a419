/*
 * Identifies a field role, in-game event and skill combination by value, so separately built keys
 * holding the same three values compare equal and hash alike.
 */
using System;

namespace ObjectPersistence
{
    public class InGameExperienceKey : IEquatable<InGameExperienceKey>
    {
        
        #region Members

        public FieldRole Role;
        public InGameEvent InGameEvent;
        public SkillType Skill;

        #endregion

        #region Overrides
        
        public override int GetHashCode()
        {
            // XOR of the three member hashes: equal keys always hash alike, while different keys
            // may collide.
            return Role.GetHashCode() ^ InGameEvent.GetHashCode() ^ Skill.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as InGameExperienceKey);
        }

        public bool Equals(InGameExperienceKey obj)
        {
            return obj != null && ( // null == not equal
                this.Role == obj.Role
                && this.InGameEvent == obj.InGameEvent
                && this.Skill == obj.Skill);
        }

        // Calls the class' Equals method to do the comparison
        public static bool operator ==(InGameExperienceKey objLeft, InGameExperienceKey objRight)
        {
            // Two nulls are equal by reference; a null left side is tested before calling Equals,
            // so it yields false against any non-null key.
            return ReferenceEquals(objLeft, objRight) || (!ReferenceEquals(objLeft, null) && objLeft.Equals(objRight));
        }

        public static bool operator !=(InGameExperienceKey objLeft, InGameExperienceKey objRight)
        {
            return !(objLeft == objRight);
        }
        #endregion
    }
}
