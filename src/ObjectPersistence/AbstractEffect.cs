/*
 * Base for item effects that holds the bookkeeping shared by every effect type: building from
 * values or from saved XML, registering in the game state's ActiveEffects list, cloning, and
 * saving back to XML. Apply and Remove do the list work and then call the OnApply and OnRemove
 * hooks, which subclasses override to change the player or the game. TargetSkills turns the target
 * string into the player's skills for the skill effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Shared part of the effects. A lasting effect sits in ActiveEffects from Apply until Remove
    /// (and is saved from there); an instant one only acts on Apply. The owning item counts the
    /// durability down.
    /// </summary>
    public abstract class AbstractEffect : IEffect
    {
        protected float m_value;
        protected string m_target;
        protected Durability m_durability;
        /// <summary>
        /// Stays -1 until Apply records the item the effect came from.
        /// </summary>
        protected int m_sourceItemId = -1;

        protected AbstractEffect(float value, string target, Durability durability)
        {
            m_value = value;
            m_target = target;
            m_durability = durability;
        }

        protected AbstractEffect(XElement element)
        {
            // These casts throw when value or SourceItemID is missing; target may be absent and
            // then reads as null, and the Durability element may be absent too.
            m_value = (float)element.Attribute("value");
            m_sourceItemId = (int)element.Attribute("SourceItemID");
            m_target = (string)element.Attribute("target");
            if (element.Element("Durability") != null)
            {
                m_durability = new Durability(element.Element("Durability"));
            }
        }

        public abstract EffectType EffectType { get; }
        public int SourceItemID { get { return m_sourceItemId; } }
        public Durability Durability { get { return m_durability; } }
        public float EffectValue { get { return m_value; } }
        public string Target { get { return m_target; } }
        /// <summary>
        /// Subclasses return false to skip ActiveEffects; such effects run OnApply on every Apply,
        /// and Remove does nothing for them because they were never added.
        /// </summary>
        protected virtual bool IsLasting { get { return true; } }

        public void Apply(int sourceItemId)
        {
            // Recorded before the duplicate check, so it changes even when the effect turns out to
            // be active already.
            m_sourceItemId = sourceItemId;
            if (IsLasting)
            {
                // A second Apply on the same instance is ignored, so OnApply never stacks;
                // Contains compares with Equals, which the shown effect classes leave as reference
                // equality, so only this very instance counts.
                if (CYVERAGameState.Instance.ActiveEffects.Contains(this))
                {
                    return;
                }
                CYVERAGameState.Instance.ActiveEffects.Add(this);
            }
            OnApply();
        }

        public void Remove()
        {
            // Acts only if the instance was in the list, so calling Remove twice runs OnRemove at
            // most once.
            if (!CYVERAGameState.Instance.ActiveEffects.Remove(this))
            {
                return;
            }
            if (m_durability != null)
            {
                m_durability.Unhook();
            }
            OnRemove();
        }

        protected virtual void OnApply() { }
        protected virtual void OnRemove() { }

        public IEffect Clone()
        {
            // MemberwiseClone copies every field shallowly, including subclass fields such as
            // lists; only Durability gets its own copy here, so a clone's countdown doesn't move
            // the original's.
            AbstractEffect copy = (AbstractEffect)MemberwiseClone();
            if (m_durability != null)
            {
                copy.m_durability = m_durability.Clone();
            }
            return copy;
        }

        public XElement ToXElement(string elementName)
        {
            // Writes exactly the attributes the XElement constructor reads, so a saved effect
            // loads back with the same type, source, value, target and durability; the element
            // name is the caller's choice.
            XElement element = new XElement(elementName, new XAttribute("type", EffectType.ToString()),
                new XAttribute("SourceItemID", m_sourceItemId), new XAttribute("value", m_value));
            if (m_target != null)
            {
                element.Add(new XAttribute("target", m_target));
            }
            if (m_durability != null)
            {
                element.Add(m_durability.ToXElement("Durability"));
            }
            return element;
        }

        protected static Durability MakeDurability(int amount, string durabilityType)
        {
            // Parsing ignores case and throws for a name that is not a DurabilityType; the result
            // counts in that single unit.
            return new Durability(amount, new DurabilityType[] { (DurabilityType)Enum.Parse(typeof(DurabilityType), durabilityType, true) });
        }

        protected static bool TryParse<T>(string name, out T value) where T : struct
        {
            // Enum.TryParse also accepts numbers, so a number with no matching member would still
            // parse; IsDefined rejects that case.
            return Enum.TryParse(name, true, out value) && Enum.IsDefined(typeof(T), value);
        }

        /// <summary>
        /// The target names one skill, a skill group, or (anything else) every skill.
        /// </summary>
        protected List<Skill> TargetSkills(IPlayer player)
        {
            SkillType skill;
            SkillGroupType group;
            // A skill name wins over a group name; a skill the player lacks gives an empty list
            // rather than a null entry.
            if (TryParse(m_target, out skill))
            {
                return new List<Skill> { player.GetSkill(skill) }.Where(s => s != null).ToList();
            }
            if (TryParse(m_target, out group))
            {
                return player.GetSkillsInGroup(group).ToList();
            }
            // Every call builds a new list, so callers can keep it without seeing later changes to
            // the player's skill set.
            return player.Skills.Values.ToList();
        }
    }
}
