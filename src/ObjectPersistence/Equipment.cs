/*
 * Models a piece of equipment whose skill bonuses shrink as its durability runs down. It is built
 * from arguments, an XML element or another instance, and it writes back the same XML shape. Base
 * bonuses live in originalEffectValues; EffectValues rebuilds a scaled copy from the current
 * durability on every read. Enable subscribes to the durability's over event so that worn-out
 * owned equipment is refilled and removed from the game state, and Disable undoes this. Equality
 * and hashing use only Id.
 */
using System.Xml.Linq;

using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace ObjectPersistence
{
    public class Equipment : IEquatable<Equipment> 
    {
        #region Fields

        public Durability Durability;
        public Cost Cost;
        public string Name, Description, IconName;
        public int DurabilityRating;
        public SkillGroupType SkillCategory;
        public int Id;
        /// <summary>
        /// Shared by every instance: a fraction of the purchase price added to each refill.
        /// </summary>
        public static float ServiceFee = 0.1f;
        public EquipmentType EquipmentType;
        /// <summary>
        /// Base skill bonuses as loaded; never scaled, and the source for both the scaled values
        /// and serialization.
        /// </summary>
        public Dictionary<SkillType, float> originalEffectValues = new Dictionary<SkillType, float>();

        #endregion


        #region Constructors

        /// <summary>
        /// Durability and cost are cloned, so the new instance owns its own copies and never
        /// mutates the caller's objects.
        /// </summary>
        public Equipment(int id, string name, EquipmentType equipmentType, string iconName, int rating, Durability durability, Cost cost, Dictionary<SkillType, float> effects, SkillGroupType skillCategory)
        {
            this.Id = id;
            this.Name = name;
            this.Durability = durability.Clone();
            this.Cost = cost.Clone();
            this.IconName = iconName;
            this.DurabilityRating = rating;
            this.SkillCategory = skillCategory;
            this.EquipmentType = equipmentType;

            foreach (SkillType t in effects.Keys)
            {
                this.originalEffectValues.Add(t, effects[t]);
            }
        }

        public Equipment(Equipment equipment)
        {
            this.Copy(equipment);
        }

        public Equipment(XElement equipElement)
        {
            // The id and type attributes and the Name, Description, Cost, Durability, Icon and
            // Skills elements must be present. The id is parsed with the current culture and skill
            // values with the invariant culture.
            this.Id = Convert.ToInt32(equipElement.Attribute("id").Value);
            this.Name = equipElement.Element("Name").Value;
            this.Description = equipElement.Element("Description").Value;
            this.Cost = Cost.CreateCost(equipElement.Element("Cost"));
            this.Durability = new Durability(equipElement.Element("Durability"));
            this.IconName = equipElement.Element("Icon").Value;
            // Rating is optional and stays 0 when absent.
            if (equipElement.Element("Rating") != null) this.DurabilityRating = Convert.ToInt32(equipElement.Element("Rating").Value);
            // Upper-casing plus the ignore-case flag lets any casing of the enum name parse,
            // including the name ToXElement writes.
            this.EquipmentType = (EquipmentType)Enum.Parse(typeof(EquipmentType), equipElement.Attribute("type").Value.ToUpper(), true);

            this.SkillCategory = SkillGroupType.None;
            // Only gloves read a skill category; every other type keeps None even if the element
            // is present.
            if (this.EquipmentType == ObjectPersistence.EquipmentType.Glove)
            {
                XElement categoryElement = equipElement.Element("SkillCategory");
                if (categoryElement != null)
                {
                    this.SkillCategory = (SkillGroupType)Enum.Parse(typeof(SkillGroupType), categoryElement.Value);
                }
            }


            // Each child's local name is parsed case-insensitively as a skill, so a child that
            // names no skill throws, and a repeated skill throws on Add.
            foreach (XElement skill in equipElement.Element("Skills").Elements().ToArray())
            {
                SkillType key = (SkillType)Enum.Parse(typeof(SkillType), skill.Name.LocalName, true);
                float value = Convert.ToSingle(skill.Value, System.Globalization.CultureInfo.InvariantCulture);

                this.originalEffectValues.Add(key, value);
            }

        }

        #endregion

        /// <summary>
        /// Refill runs first so the durability and scaled effects are reset before the item is
        /// taken off the player and dropped from the owned collection. Nothing happens if the item
        /// is not owned.
        /// </summary>
        public void RemoveSelfWhenFinished()
        {


            if (CYVERAGameState.Instance.EquipmentOwned.Contains(this))
            {
                Refill();

                // telling game state to take this off player
                CYVERAGameState.Instance.TakeOffEquipment(this);

                // removing equipment from owned list
                CYVERAGameState.Instance.EquipmentOwned.Remove(this);
            }
        }

        #region Operators

        /// <summary>
        /// Two nulls are equal, null and non-null are not, and otherwise the items are equal when
        /// they are the same reference or share an Id.
        /// </summary>
        public static bool operator ==(Equipment objLeft, Equipment objRight)
        {
            if (ReferenceEquals(objLeft, null)) return ReferenceEquals(objRight, null);
            return ReferenceEquals(objLeft, objRight) || objLeft.Equals(objRight);
        }

        public static bool operator !=(Equipment objLeft, Equipment objRight)
        {
            return !(objLeft == objRight);
        }

        #endregion

        #region IEquatable<Equipment> Members

        /// <summary>
        /// Casts an object then compares it with this instance.
        /// </summary>
        /// <param name="obj">The object to compare this instance against.</param>
        /// <returns>True if both instances are equal.</returns>
        public bool Equals(object obj)
        {
            return Equals(obj as Equipment);
        }

        /// <summary>
        /// Compares the class instance with another value of the same type.
        /// </summary>
        /// <param name="obj">The object to compare this instance against.</param>
        /// <returns>True if both instances are equal.</returns>
        public bool Equals(Equipment obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            return (obj.Id == this.Id);
        }


        /// <summary>
        /// Calculate a hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public int GetHashCode()
        {
            // Returning Id keeps hashing consistent with the Id-only equality.
            return this.Id;
        }

        #endregion



        /// <summary>
        /// Rebuilds currentEffects in place, reusing one dictionary. Below 75% durability the
        /// multiplier is the remaining fraction, otherwise 1. Results are rounded up: a base of 10
        /// at 0.55 gives ceil(5.5) = 6, and at 0.8 it stays 10.
        /// </summary>
        private void UpdateEffectValues()
        {
            float durabilityPercentage = Durability.CurrentPercentageLeft;
            float multiplier = 1f;

            if (currentEffects == null)
            {
                currentEffects = new Dictionary<SkillType, float>(originalEffectValues.Count);
            }
            else
            {
                currentEffects.Clear();
            }

            if (durabilityPercentage < 0.25f)
            {
                multiplier = durabilityPercentage;
            }
            else if(durabilityPercentage < 0.5f) 
            {
                multiplier = durabilityPercentage;
            }
            else if (durabilityPercentage < 0.75f)
            {
                multiplier = durabilityPercentage;

            }

            foreach (var key in originalEffectValues.Keys)
            {
                currentEffects.Add(key, Mathf.CeilToInt(originalEffectValues[key] * multiplier));
            }
        }

        /// <summary>
        /// Every read recomputes from the current durability and returns the same dictionary
        /// instance, so a held reference changes on the next read of this property or on Refill.
        /// </summary>
        public Dictionary<SkillType, float> EffectValues
        {
            get
            {
                UpdateEffectValues();
                return currentEffects;
            }
        }


        private Dictionary<SkillType, float> currentEffects;


        #region Persistence

        /// <summary>
        /// Writes each skill under its enum name, which the XML constructor parses back
        /// case-insensitively.
        /// </summary>
        private XElement skillListToElement(Dictionary<SkillType, float> skills)
        {
            XElement element = new XElement("Skills");

            foreach (SkillType key in skills.Keys)
            {
                element.Add(new XElement(key.ToString(), skills[key]));
            }

            return element;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Charges the worn fraction of the price plus the service fee, capped at 90% of the price,
        /// rounded up, then cut by 20% and truncated. For example, price 100 at 0.6 left gives 40 +
        /// 10 = 50, then 40; at 0 left it is capped at 90 and gives 72. A nonzero result below 1
        /// becomes 1: price 1 at 0.9 gives ceil(0.2) = 1, then 0.8, so 1. The discount is 0.
        /// </summary>
        public Cost RefillCost
        {
            get
            {
                float tempAmount = 0f;
                tempAmount = this.Cost.Amount * (1f-Durability.CurrentPercentageLeft);
                
                tempAmount = Mathf.CeilToInt(Mathf.Min(this.Cost.Amount * 0.9f , (tempAmount + (this.Cost.Amount * ServiceFee))));

                

                tempAmount *= 0.8f;
                int cast = (int)tempAmount;
                // if the calculated cost goes to 0 cost, but is not free, make it 1
                if (tempAmount > 0f && tempAmount < 1f)
                {
                    cast = 1;
                }
                return new Cost(cast, this.Cost.CurrencyType, 0f);
            }
        }

        #endregion

        #region Library Methods
        public void Decrease(int decrease)
        {
            // Durability is only decreased while some amount is left.
            if (Durability.CurrentAmountLeft > 0)
            {
                Durability.Decrease();
            }
            else
            {
            }
        }

        public void attachDurability()
        {
            
        }

        public void detachDurability()
        {
        }

        /// <summary>
        /// Each call adds another subscription, so Enable and Disable should be paired; Disable
        /// unhooks before unsubscribing, the reverse of this order.
        /// </summary>
        public void Enable()
        {
            Durability.OnDurabilityOverEvent += RemoveSelfWhenFinished;
            Durability.Hook();
        }

        public void Disable()
        {
            Durability.Unhook();
            Durability.OnDurabilityOverEvent -= RemoveSelfWhenFinished;
        }

        public void Refill()
        {
            Durability.Reset();
            UpdateEffectValues();
        }

        public float GetValueForSkill(SkillType skill)
        {
            // Checks the base dictionary because the scaled one is rebuilt with the same keys;
            // skills the item does not give read as 0.
            if (this.originalEffectValues.ContainsKey(skill))
            {
                return this.EffectValues[skill];
            }
            return 0f;
        }

        public float GetBaseValueForSkill(SkillType skill)
        {
            if (this.originalEffectValues.ContainsKey(skill))
            {
                return this.originalEffectValues[skill];
            }
            return 0f;
        }

        /// <summary>
        /// Each group is tested against its three skills; any group not listed, such as None,
        /// returns false.
        /// </summary>
        public bool AffectsSkillGroup(SkillGroupType groupType)
        {
            switch (groupType)
            {
                case SkillGroupType.Batting: return (this.originalEffectValues.Keys.Contains(SkillType.CON) || this.originalEffectValues.Keys.Contains(SkillType.POW) || this.originalEffectValues.Keys.Contains(SkillType.VIS));
                case SkillGroupType.Pitching: return (this.originalEffectValues.Keys.Contains(SkillType.VEL) || this.originalEffectValues.Keys.Contains(SkillType.CUR) || this.originalEffectValues.Keys.Contains(SkillType.CTL));
                case SkillGroupType.Fielding: return (this.originalEffectValues.Keys.Contains(SkillType.CAT) || this.originalEffectValues.Keys.Contains(SkillType.THR) || this.originalEffectValues.Keys.Contains(SkillType.JMP));
                case SkillGroupType.Running: return (this.originalEffectValues.Keys.Contains(SkillType.SPD) || this.originalEffectValues.Keys.Contains(SkillType.STL) || this.originalEffectValues.Keys.Contains(SkillType.SLD));
                case SkillGroupType.Catching: return (this.originalEffectValues.Keys.Contains(SkillType.SIG) || this.originalEffectValues.Keys.Contains(SkillType.RCV) || this.originalEffectValues.Keys.Contains(SkillType.BLK));
                
            }
            return false;
        }

        public bool OnlyAffectsSkillGroup(SkillGroupType groupType)
        {
            if (!this.AffectsSkillGroup(groupType))
            {
                return false;
            }
            // Returns true only when no other value from Enums.Get is also affected.
            foreach (SkillGroupType type in Enums.Get<SkillGroupType>())
            {
                if (type != groupType)
                {
                    if (this.AffectsSkillGroup(type))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Averages the group's three base values, with missing skills counting as 0: CON 6 and POW
        /// 3 with no VIS give 3. Unlisted groups fall back to the batting average.
        /// </summary>
        public float GetBaseValueForSkillGroup(SkillGroupType groupType)
        {
            switch (groupType)
            {
                case SkillGroupType.Batting: return (this.GetBaseValueForSkill(SkillType.CON) + this.GetBaseValueForSkill(SkillType.POW) + this.GetBaseValueForSkill(SkillType.VIS)) / 3f;
                case SkillGroupType.Pitching: return (this.GetBaseValueForSkill(SkillType.VEL) + this.GetBaseValueForSkill(SkillType.CUR) + this.GetBaseValueForSkill(SkillType.CTL)) / 3f;
                case SkillGroupType.Fielding: return (this.GetBaseValueForSkill(SkillType.CAT) + this.GetBaseValueForSkill(SkillType.THR) + this.GetBaseValueForSkill(SkillType.JMP)) / 3f;
                case SkillGroupType.Running: return (this.GetBaseValueForSkill(SkillType.SPD) + this.GetBaseValueForSkill(SkillType.STL) + this.GetBaseValueForSkill(SkillType.SLD)) / 3f;
                case SkillGroupType.Catching: return (this.GetBaseValueForSkill(SkillType.SIG) + this.GetBaseValueForSkill(SkillType.RCV) + this.GetBaseValueForSkill(SkillType.BLK)) / 3f;
            }
            return (this.GetBaseValueForSkill(SkillType.CON) + this.GetBaseValueForSkill(SkillType.POW) + this.GetBaseValueForSkill(SkillType.VIS)) / 3f;
        }

        /// <summary>
        /// Same averaging as the base version, but over the durability-scaled values.
        /// </summary>
        public float GetValueForSkillGroup(SkillGroupType groupType)
        {
            switch (groupType)
            {
                case SkillGroupType.Batting: return (this.GetValueForSkill(SkillType.CON) + this.GetValueForSkill(SkillType.POW) + this.GetValueForSkill(SkillType.VIS)) / 3f;
                case SkillGroupType.Pitching: return (this.GetValueForSkill(SkillType.VEL) + this.GetValueForSkill(SkillType.CUR) + this.GetValueForSkill(SkillType.CTL)) / 3f;
                case SkillGroupType.Fielding: return (this.GetValueForSkill(SkillType.CAT) + this.GetValueForSkill(SkillType.THR) + this.GetValueForSkill(SkillType.JMP)) / 3f;
                case SkillGroupType.Running: return (this.GetValueForSkill(SkillType.SPD) + this.GetValueForSkill(SkillType.STL) + this.GetValueForSkill(SkillType.SLD)) / 3f;
                case SkillGroupType.Catching: return (this.GetValueForSkill(SkillType.SIG) + this.GetValueForSkill(SkillType.RCV) + this.GetValueForSkill(SkillType.BLK)) / 3f;
            }
            return (this.GetValueForSkill(SkillType.CON) + this.GetValueForSkill(SkillType.POW) + this.GetValueForSkill(SkillType.VIS)) / 3f;
        }

        public bool IsSkillGroupEffectReduced(SkillGroupType groupType)
        {
            // Both averages are rounded up before comparing, so base 3.3 and current 3.1 both give
            // 4 and count as not reduced.
            int baseValue = Mathf.CeilToInt(this.GetBaseValueForSkillGroup(groupType));
            int currentValue = Mathf.CeilToInt(this.GetValueForSkillGroup(groupType));
            return currentValue < baseValue;
        }



        /// <summary>
        /// The effects dictionary is copied into a new instance, and currentEffects is left to be
        /// rebuilt on first read, so the copy shares no mutable state with the source.
        /// </summary>
        public void Copy(Equipment equipment)
        {
            this.Id = equipment.Id;
            this.Durability = equipment.Durability.Clone();
            this.Cost = equipment.Cost.Clone();
            
            this.Name = equipment.Name;
            this.Description = equipment.Description;
            this.EquipmentType = equipment.EquipmentType;
            this.IconName = equipment.IconName;
            this.DurabilityRating = equipment.DurabilityRating;
            this.SkillCategory = equipment.SkillCategory;
            this.originalEffectValues = new Dictionary<SkillType, float>(equipment.originalEffectValues);
        }

        public Equipment Clone()
        {
            return new Equipment(this);
        }

        #endregion

        #region Serialization/Persistence

            /// <summary>
            /// Writes the same attributes and elements the XML constructor reads. SkillCategory is
            /// always written but is read back only for gloves.
            /// </summary>
            public XElement ToXElement(string elementName)
            {
                XElement returnElement = new XElement(elementName,
                                            new XAttribute("id", Id),
                                            new XAttribute("type", this.EquipmentType.ToString()),
                                            new XElement("Name", Name),
                                            new XElement("Description", Description),
                                            new XElement("Icon", IconName),
                                            new XElement("Rating", DurabilityRating), Cost.ToXElement("Cost"), Durability.ToXElement("Durability"), new XElement("SkillCategory", SkillCategory.ToString()), this.skillListToElement(this.originalEffectValues));
                return returnElement;
            }

        #endregion
    }
}
