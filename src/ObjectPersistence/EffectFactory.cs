/*
 * Builds effect objects from XML in two forms. CreateEffect reads definition elements whose
 * numeric type attribute and Param1 to Param5 children become constructor arguments.
 * LoadSavedEffect reads saved elements whose type attribute holds an EffectType name and hands the
 * whole element to the matching effect class. Static helpers subscribe or unsubscribe an
 * end-of-period handler on the CYVERAGameState singleton for each durability type, write a skill
 * list as XML, and parse element values as integers. The two creation methods are instance
 * methods, reached through the lazily created Instance.
 */
using UnityEngine;
using System.Xml.Linq;
using System;
using System.Globalization;

namespace ObjectPersistence
{
    public class EffectFactory
    {
        /// <summary>
        /// The constructor has no access modifier, so it is private and instances come only from
        /// Instance.
        /// </summary>
        EffectFactory()
        {
        }

        /// <summary>
        /// Stays null until the first read of Instance, which then stores the one object it returns
        /// from then on.
        /// </summary>
        private static EffectFactory _instance = null;

        /// <summary>
        /// Adds the handler to one game-state event per entry in DurabilityTypes. A list holding
        /// both Games and Days subscribes it to both events, so it runs at the end of each game and
        /// of each day. A repeated entry subscribes it twice, so the multicast event calls it
        /// twice. Entries outside the six cases are skipped. Pair each call with
        /// detachDurabilityHandler on the same list, or the singleton's events keep holding the
        /// handler.
        /// </summary>
        public static void attachDurabilityHandler(Durability durability, EndOfPeriodHandler handler)
        {
            foreach (DurabilityType durabilityType in durability.DurabilityTypes)
            {
                switch (durabilityType)
                {
                    case DurabilityType.Innings:
                        CYVERAGameState.Instance.OnEndOfInningEvent += handler;
                        break;
                    case DurabilityType.Games:
                        CYVERAGameState.Instance.OnEndOfGameEvent += handler;
                        break;
                    case DurabilityType.Days:
                        CYVERAGameState.Instance.OnEndOfDayEvent += handler;
                        break;
                    case DurabilityType.Months:
                        CYVERAGameState.Instance.OnEndOfMonthEvent += handler;
                        break;
                    case DurabilityType.Seasons:
                        CYVERAGameState.Instance.OnEndOfSeasonEvent += handler;
                        break;
                    case DurabilityType.Years:
                        CYVERAGameState.Instance.OnEndOfYearEvent += handler;
                        break;
                }
            }
        }

        /// <summary>
        /// Mirrors attachDurabilityHandler event for event. Each -= removes one subscription, and
        /// removing one that was never added does nothing. If DurabilityTypes changed after
        /// attaching, subscriptions for types no longer listed stay in place.
        /// </summary>
        public static void detachDurabilityHandler(Durability durability, EndOfPeriodHandler handler)
        {
            foreach (DurabilityType durabilityType in durability.DurabilityTypes)
            {
                switch (durabilityType)
                {
                    case DurabilityType.Innings:
                        CYVERAGameState.Instance.OnEndOfInningEvent -= handler;
                        break;
                    case DurabilityType.Games:
                        CYVERAGameState.Instance.OnEndOfGameEvent -= handler;
                        break;
                    case DurabilityType.Days:
                        CYVERAGameState.Instance.OnEndOfDayEvent -= handler;
                        break;
                    case DurabilityType.Months:
                        CYVERAGameState.Instance.OnEndOfMonthEvent -= handler;
                        break;
                    case DurabilityType.Seasons:
                        CYVERAGameState.Instance.OnEndOfSeasonEvent -= handler;
                        break;
                    case DurabilityType.Years:
                        CYVERAGameState.Instance.OnEndOfYearEvent -= handler;
                        break;
                }
            }
        }

        /// <summary>
        /// Produces a Skills element with one empty child element named after each skill's enum
        /// name, in array order. An empty array gives an empty Skills element. A value not defined
        /// in SkillType prints as digits, and XElement rejects such a name by throwing.
        /// </summary>
        public static XElement skillListToElement(SkillType[] skills)
        {
            XElement skills_list = new XElement("Skills");
            foreach (SkillType skillType in skills)
            {
                skills_list.Add(new XElement(skillType.ToString()));
            }
            return skills_list;
        }

        /// <summary>
        /// Parses the element's text with the current culture, so "12" gives 12. Empty or
        /// non-numeric text throws FormatException, and a null element throws
        /// NullReferenceException.
        /// </summary>
        public static int elementAsInt(XElement element)
        {
            return System.Convert.ToInt32(element.Value);
        }

        /// <summary>
        /// Compares str with every SkillGroupType name after upper-casing both, so the match
        /// ignores case. It returns false when nothing matches, including for an empty string.
        /// CreateEffect calls it before Enum.Parse with ignoreCase set, so that parse is only
        /// reached for a name that exists.
        /// </summary>
        static bool StringIsSkillGroup(string str)
        {
            foreach (SkillGroupType skillGroupType in System.Enum.GetValues(typeof(SkillGroupType))) {
                if (skillGroupType.ToString().ToUpper() == str.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same check against SkillType names. CreateEffect tests groups first, so a name present
        /// in both enums is treated as a SkillGroupType.
        /// </summary>
        static bool StringIsSkillType(string str)
        {
            foreach (SkillType skillType in System.Enum.GetValues(typeof(SkillType)))
            {
                if (skillType.ToString().ToUpper() == str.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the factory on the first read and returns that same object on later reads.
        /// </summary>
        public static EffectFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EffectFactory();
                }
                return _instance;
            }
        }
        
        /// <summary>
        /// Throws NullReferenceException when the attribute is absent, which is why CreateEffect
        /// checks for it first.
        /// </summary>
        static int attributeAsInt(XElement element, string attributeName)
        {
            return System.Convert.ToInt32(element.Attribute(attributeName).Value);
        }

        /// <summary>
        /// Returns an empty string for a missing element or empty text, never null. Because
        /// Convert.ToInt32 and Convert.ToSingle throw FormatException on an empty string, a numeric
        /// parameter that is left out throws instead of becoming 0.
        /// </summary>
        static string GetStringIfExists(XElement element)
        {
            string param = string.Empty;
            if (element != null && !string.IsNullOrEmpty(element.Value))
            {
                param = element.Value;
            }
            return param;
        }

        /// <summary>
        /// The type attribute is an integer cast to EffectType, so it must match the enum's numeric
        /// values, not its names. A missing or empty type attribute returns null. A number with no
        /// case here falls to default and also returns null. Each case reads the Param children in
        /// its own order, traced below.
        /// </summary>
        public IEffect CreateEffect(XElement element)
        {
            IEffect effect = null;

            if (element.Attribute(@"type") != null && !string.IsNullOrEmpty(element.Attribute(@"type").Value))
            {
                // Casting an int that no EffectType member has does not throw; it just matches no
                // case.
                EffectType effectType = (EffectType)attributeAsInt(element, @"type");
                // All five parameters are read up front whether or not the type uses them; unused
                // ones are ignored.
                string param1 = GetStringIfExists(element.Element(@"Param1"));
                string param2 = GetStringIfExists(element.Element(@"Param2"));
                string param3 = GetStringIfExists(element.Element(@"Param3"));
                string param4 = GetStringIfExists(element.Element(@"Param4"));
                string param5 = GetStringIfExists(element.Element(@"Param5"));
               
                switch (effectType)
                {
                    case EffectType.FormBoostEffect:
                        // Convert.ToSingle uses the invariant culture, so a value like "1.5"
                        // parses the same way on every device locale.
                        effect = new FormBoostEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.EnergyBoostEffect:
                        effect = new EnergyBoostEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.PlayerStateBoostEffect:
                        effect = new PlayerStateBoostEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.PlayerSkillBoostEffect:
                        // These three buff types share one layout: Param1 is a float, Param2 a
                        // string, Param3 an integer parsed with the current culture, and Param4 a
                        // string.
                        effect = new PlayerSkillBoostEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture), param2, System.Convert.ToInt32(param3), param4);
                        break;
                    case EffectType.PlayerSkillBuffEffect:
                        effect = new PlayerSkillBuffEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture), param2, System.Convert.ToInt32(param3), param4);
                        break;
                    case EffectType.TeamSkillBuffEffect:
                        effect = new TeamSkillBuffEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture), param2, System.Convert.ToInt32(param3), param4);
                        break;
                    case EffectType.CareerScoreBoostEffect:
                        // Param1 and Param2 are integers and Param3 is passed as a string.
                        effect = new CareerScoreBoostEffect(System.Convert.ToInt32(param1), System.Convert.ToInt32(param2), param3);
                        break;
                    case EffectType.PreventDemotionEffect:
                        // Here Param1 is the string and Param2 the integer, the reverse of the
                        // career boost above.
                        effect = new PreventDemotionEffect(param1, System.Convert.ToInt32(param2), param3);
                        break;
                    case EffectType.ExtraSpinEffect:
                        effect = new ExtraSpinEffect(System.Convert.ToInt32(param1));
                        break;
                    case EffectType.UnlockTrainingEffect:
                        // Param1 must name a SkillGroupType or a SkillType, ignoring case. If it
                        // names neither, no branch runs and the method returns null instead of
                        // throwing.
                        if (StringIsSkillGroup(param1))
                        {
                            effect = new UnlockTrainingEffect((SkillGroupType)System.Enum.Parse(typeof(SkillGroupType), param1, true));
                        }
                        else if (StringIsSkillType(param1))
                        {
                            effect = new UnlockTrainingEffect((SkillType)System.Enum.Parse(typeof(SkillType), param1, true));
                        }
                        break;
                    case EffectType.BoostTrainingEffect:
                        if (StringIsSkillGroup(param1))
                        {
                            // The target comes from Param1 and the boost amount from Param2.
                            effect = new BoostTrainingEffect(System.Convert.ToSingle(param2, CultureInfo.InvariantCulture), (SkillGroupType)System.Enum.Parse(typeof(SkillGroupType), param1, true));
                        }
                        else if (StringIsSkillType(param1))
                        {
                            effect = new BoostTrainingEffect(System.Convert.ToSingle(param2, CultureInfo.InvariantCulture), (SkillType)System.Enum.Parse(typeof(SkillType), param1, true));
                        }
                        break;
                    case EffectType.ItemEffectivenessBoostEffect:
                        // This type and the four single-value types below it (except the energy
                        // regain ones) take their value from Param2; Param1 is ignored.
                        effect = new ItemEffectivenessBoostEffect(System.Convert.ToSingle(param2, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.EquipmentPriceReductionEffect:
                        effect = new EquipmentPriceReductionEffect(System.Convert.ToSingle(param2, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.EnergyRegainIncreaseEffect:
                        // Param1 is an integer count, Param2 a DurabilityType name parsed ignoring
                        // case, and Param3 the float amount. For example, Param1 "2", Param2
                        // "games" and Param3 "0.5" give (0.5f, 2, DurabilityType.Games). An
                        // unknown Param2 name makes Enum.Parse throw ArgumentException.
                        effect = new EnergyRegainIncreaseEffect(System.Convert.ToSingle(param3, CultureInfo.InvariantCulture), 
                            System.Convert.ToInt32(param1), (DurabilityType)System.Enum.Parse(typeof(DurabilityType), param2, true));
                        break;
                    case EffectType.TrainingFormIncreaseEffect:
                        effect = new TrainingFormIncreaseEffect(System.Convert.ToSingle(param2, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.EnergyLossReductionEffect:
                        effect = new EnergyLossReductionEffect(System.Convert.ToSingle(param2, CultureInfo.InvariantCulture));
                        break;
                    case EffectType.TemporaryEnergyRegainInGameEffect:
                        // Uses the same Param1, Param2 and Param3 layout as
                        // EnergyRegainIncreaseEffect above.
                        effect = new TemporaryEnergyRegainInGameEffect(System.Convert.ToSingle(param3, CultureInfo.InvariantCulture), 
                            System.Convert.ToInt32(param1), (DurabilityType)System.Enum.Parse(typeof(DurabilityType), param2, true));
                        break;
                    // The two doubler types take no parameters.
                    case EffectType.CoinDoubler:
                        effect = new CoinDoublerEffect();
                        break;
                    case EffectType.MLBuckDoubler:
                        effect = new MLBuckDoublerEffect();
                        break;
                    case EffectType.CoinPurchase:
                        // Reads a child named param1 in lower case. XML names are case-sensitive,
                        // so the Param1 value read above is not used here, and without a
                        // lower-case param1 the empty string makes ToInt32 throw.
                        string purchase = GetStringIfExists(element.Element("param1"));
                        effect = new CoinPurchaseEffect(System.Convert.ToInt32(purchase));
                        break;
                    case EffectType.MLBuckPurchase:
                        string mlbuckpurchase = GetStringIfExists(element.Element("param1"));
                        effect = new MLBuckPurchaseEffect(System.Convert.ToInt32(mlbuckpurchase));
                        break;
                    case EffectType.EnergyOverloadEffect:
                        effect = new EnergyOverloadEffect(System.Convert.ToSingle(param1, CultureInfo.InvariantCulture));
                        break;
                    default:
                        break;
                }
            }

            return effect;
        }

        /// <summary>
        /// Unlike CreateEffect, the type attribute is parsed by Enum.Parse ignoring case. A name
        /// such as "formboosteffect" or a numeric string both resolve. A missing attribute throws
        /// NullReferenceException and an unknown name throws ArgumentException. Each effect class
        /// then restores its own fields from the whole element.
        /// </summary>
        public IEffect LoadSavedEffect(XElement element)
        {
            IEffect effect = null;

            EffectType effectType = (EffectType)System.Enum.Parse(typeof(EffectType), element.Attribute("type").Value, true);

            switch(effectType)
            {
                case EffectType.FormBoostEffect:
                    effect = new FormBoostEffect(element);
                    break;
                case EffectType.EnergyBoostEffect:
                    effect = new EnergyBoostEffect(element);
                    break;
                case EffectType.PlayerStateBoostEffect:
                    effect = new PlayerStateBoostEffect(element);
                    break;
                case EffectType.PlayerSkillBoostEffect:
                    effect = new PlayerSkillBoostEffect(element);
                    break;
                case EffectType.PlayerSkillBuffEffect:
                    effect = new PlayerSkillBuffEffect(element);
                    break;
                case EffectType.TeamSkillBuffEffect:
                    effect = new TeamSkillBuffEffect(element);
                    break;
                case EffectType.CareerScoreBoostEffect:
                    effect = new CareerScoreBoostEffect(element);
                    break;
                case EffectType.PreventDemotionEffect:
                    effect = new PreventDemotionEffect(element);
                    break;
                case EffectType.ExtraSpinEffect:
                    effect = new ExtraSpinEffect(element);
                    break;
                case EffectType.UnlockTrainingEffect:
                    effect = new UnlockTrainingEffect(element);
                    break;
                case EffectType.BoostTrainingEffect:
                    effect = new BoostTrainingEffect(element);
                    break;
                case EffectType.ItemEffectivenessBoostEffect:
                    effect = new ItemEffectivenessBoostEffect(element);
                    break;
                case EffectType.EquipmentPriceReductionEffect:
                    effect = new EquipmentPriceReductionEffect(element);
                    break;
                case EffectType.EnergyRegainIncreaseEffect:
                    effect = new EnergyRegainIncreaseEffect(element);
                    break;
                case EffectType.TrainingFormIncreaseEffect:
                    effect = new TrainingFormIncreaseEffect(element);
                    break;
                case EffectType.EnergyLossReductionEffect:
                    effect = new EnergyLossReductionEffect(element);
                    break;
                case EffectType.TemporaryEnergyRegainInGameEffect:
                    effect = new TemporaryEnergyRegainInGameEffect(element);
                    break;
				case EffectType.EnergyOverloadEffect:
                    effect = new EnergyOverloadEffect(element);
					break;
                // CoinDoubler, MLBuckDoubler, CoinPurchase, MLBuckPurchase and any value without a
                // case end up here, so they are logged and returned as null rather than restored.
                default:
                    Debug.LogError(@"Effect type cannot be loaded: " + effectType);
                    break;
            }

            return effect;
        }
    }
}
