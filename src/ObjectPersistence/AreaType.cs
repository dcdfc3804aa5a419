
/*
 * Gives training events value equality, so two separately built events compare and hash alike when
 * they describe the same training. A base event holds only a TrainingType tag, and each derived
 * kind sets that tag in its constructor and adds a skill, skill group, or league plus role group.
 * Equality goes through the virtual Equals(object), so even a comparison typed as the base class
 * reaches the comparison of the actual runtime kind.
 */
namespace ObjectPersistence
{
    public class TrainingEvent : System.IEquatable<TrainingEvent>
    {
        public TrainingType TrainingType;

        public TrainingEvent()
        {
        }

        public bool Equals(TrainingEvent trainingEvent)
        {
            // For a derived instance, this passes the call to the virtual Equals(object), which
            // the derived class overrides, so its own fields are compared instead of only the tag.
            if (GetType() != typeof(TrainingEvent))
                return Equals((object)trainingEvent);
            // The null test goes through the overloaded != operator, which calls Equals(null)
            // back; that call ends when ReferenceEquals(null, null) returns true, so a null
            // argument gives false.
            return trainingEvent != null &&
                   TrainingType == trainingEvent.TrainingType;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TrainingEvent);
        }

        public override int GetHashCode()
        {
            return TrainingType.GetHashCode();
        }

        public static bool operator ==(TrainingEvent evtLeft, TrainingEvent evtRight)
        {
            // Equal references, including two nulls, are equal; a null left side against a
            // non-null right gives false without calling Equals.
            return ReferenceEquals(evtLeft, evtRight) || (!ReferenceEquals(evtLeft, null) && evtLeft.Equals(evtRight));
        }

        public static bool operator !=(TrainingEvent evtLeft, TrainingEvent evtRight)
        {
            return !(evtLeft == evtRight);
        }
    }

    public class SkillTrainingEvent : TrainingEvent, System.IEquatable<SkillTrainingEvent>
    {
        public SkillType Skill;

        public SkillTrainingEvent()
        {
            // The tag is set here, but the field stays public and can be changed afterwards, which
            // is why Equals still compares it.
            TrainingType = ObjectPersistence.TrainingType.Skill;
        }

        public override int GetHashCode()
        {
            // The constant 0b10 is XORed in alongside the tag and skill hashes, and each kind uses
            // a different constant: 0b100 for skill groups and 0b1000 for role groups.
            return base.GetHashCode() ^ Skill.GetHashCode() ^ 0b10;
        }

        public bool Equals(SkillTrainingEvent trainingEvent)
        {
            // TrainingType is compared as well as Skill, because the public field may differ
            // between two events with the same skill.
            return trainingEvent != null &&
                   Skill == trainingEvent.Skill &&
                   TrainingType == trainingEvent.TrainingType;
        }

        public override bool Equals(object obj)
        {
            // The as cast gives null for any other kind, including a plain TrainingEvent, so such
            // comparisons return false.
            return Equals(obj as SkillTrainingEvent);
        }

        public static bool operator ==(SkillTrainingEvent evtLeft, SkillTrainingEvent evtRight)
        {
            return ReferenceEquals(evtLeft, evtRight) || (!ReferenceEquals(evtLeft, null) && evtLeft.Equals(evtRight));
        }

        public static bool operator !=(SkillTrainingEvent evtLeft, SkillTrainingEvent evtRight)
        {
            return !(evtLeft == evtRight);
        }
    }

    public class SkillGroupTrainingEvent : TrainingEvent, System.IEquatable<SkillGroupTrainingEvent>
    {
        public SkillGroupType SkillGroup;

        public SkillGroupTrainingEvent()
        {
            TrainingType = ObjectPersistence.TrainingType.SkillGroup;
        }

        public bool Equals(SkillGroupTrainingEvent trainingEvent)
        {
            return trainingEvent != null &&
                   SkillGroup == trainingEvent.SkillGroup &&
                   TrainingType == trainingEvent.TrainingType;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SkillGroupTrainingEvent);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ SkillGroup.GetHashCode() ^ 0b100;
        }

        public static bool operator ==(SkillGroupTrainingEvent evtLeft, SkillGroupTrainingEvent evtRight)
        {
            return ReferenceEquals(evtLeft, evtRight) || (!ReferenceEquals(evtLeft, null) && evtLeft.Equals(evtRight));
        }

        public static bool operator !=(SkillGroupTrainingEvent evtLeft, SkillGroupTrainingEvent evtRight)
        {
            return !(evtLeft == evtRight);
        }
    }

    public class PlayerRoleTrainingEvent : TrainingEvent, System.IEquatable<PlayerRoleTrainingEvent>
    {
        /// <summary>
        /// League may be null; the hash uses 0 for it, and string == treats two nulls as equal.
        /// </summary>
        public string League;

        public PlayerRoleGroup RoleGroup;

        public PlayerRoleTrainingEvent()
        {
            TrainingType = ObjectPersistence.TrainingType.PlayerRoleGroup;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ RoleGroup.GetHashCode() ^ (League?.GetHashCode() ?? 0) ^ 0b1000;
        }

        public bool Equals(PlayerRoleTrainingEvent trainingEvent)
        {
            // All three fields must match; League is compared by exact, case-sensitive string
            // content.
            return trainingEvent != null &&
                   League == trainingEvent.League &&
                   RoleGroup == trainingEvent.RoleGroup &&
                   TrainingType == trainingEvent.TrainingType;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PlayerRoleTrainingEvent);
        }

        public static bool operator ==(PlayerRoleTrainingEvent evtLeft, PlayerRoleTrainingEvent evtRight)
        {
            return ReferenceEquals(evtLeft, evtRight) || (!ReferenceEquals(evtLeft, null) && evtLeft.Equals(evtRight));
        }

        public static bool operator !=(PlayerRoleTrainingEvent evtLeft, PlayerRoleTrainingEvent evtRight)
        {
            return !(evtLeft == evtRight);
        }
    }
}
