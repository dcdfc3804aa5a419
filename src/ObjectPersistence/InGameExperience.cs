/*
 * Turns in-game events into changes to players' skills, form and energy, using factor tables
 * loaded from XML. The constructor fills shared name-to-enum tables that LoadFromDocument needs to
 * parse attribute text. Loading must come before updates, because a skill changes only when all
 * four of its factor tables have an entry. Each UpdateSkillsBy wrapper converts an outcome to an
 * InGameEvent and hands it to UpdateSkillsByEvent, which picks the acting player and an opponent,
 * scales by their level gap, multiplies the factors for each skill and applies the product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;
using System.Globalization;

namespace ObjectPersistence {
    public class InGameExperience {
        /// <summary>
        /// Base factor for each field role, skill and event, read from Experience elements; it is
        /// the first of the four factors multiplied in UpdateSkillsByEvent.
        /// </summary>
        private Dictionary<InGameExperienceKey, Single> _inGameExperienceEntries = new Dictionary<InGameExperienceKey, Single>(new InGameExperienceKeyComparer());
        /// <summary>
        /// Maps the human's field role and an event to the role whose player counts as the
        /// opponent; with no entry, no opponent scaling applies.
        /// </summary>
        private Dictionary<EventOpponentKey, FieldRole> _eventOpponentEntries = new Dictionary<EventOpponentKey, FieldRole>(new EventOpponentKeyComparer());
        /// <summary>
        /// Factor for each player role, league and skill; League is set only for entries whose
        /// position carries an underscore suffix, and is null otherwise.
        /// </summary>
        private Dictionary<SkillPositionKey, Single> _positionEntries = new Dictionary<SkillPositionKey, Single>(new SkillPositionKeyComparer());
        /// <summary>
        /// Factor for each game tier and skill.
        /// </summary>
        private Dictionary<SkillTierKey, Single> _tierEntries = new Dictionary<SkillTierKey, Single>(new SkillTierKeyComparer());
        /// <summary>
        /// Factor for each skill and exact effort integer; an effort with no entry blocks every
        /// update for that skill.
        /// </summary>
        private Dictionary<SkillEffortKey, Single> _effortEntries = new Dictionary<SkillEffortKey, Single>(new SkillEffortKeyComparer());

        #region Static Convenience Methods
        /// <summary>
        /// Tables from uppercase enum name to enum value, static so all instances share them,
        /// filled by the first constructor call and reused afterwards.
        /// </summary>
        private static Dictionary<String, FieldRole> FieldRoleDictionary;
        private static Dictionary<String, SkillType> SkillTypeDictionary;
        private static Dictionary<String, InGameEvent> InGameEventDictionary;
        private static Dictionary<String, PlayerRole> PlayerRoleDictionary;
        private static Dictionary<String, Tier> TierDictionary;

        /// <summary>
        /// Each table is built only while it is still null, so later instances reuse the first
        /// one's work. Keys are uppercased because LoadFromDocument uppercases attribute text
        /// before lookup, which makes names case-insensitive: "batter" and "Batter" both find
        /// FieldRole.Batter.
        /// </summary>
        public InGameExperience() {
            if (InGameExperience.FieldRoleDictionary == null) {
                var values = (FieldRole[])Enum.GetValues(typeof(FieldRole));
                InGameExperience.FieldRoleDictionary = new Dictionary<String, FieldRole>(values.Length);
                foreach (var item in values) {
                    FieldRoleDictionary.Add(item.ToString().ToUpper(), item);
                }
            }

            if (InGameExperience.SkillTypeDictionary == null) {
                var values = (SkillType[])Enum.GetValues(typeof(SkillType));
                InGameExperience.SkillTypeDictionary = new Dictionary<String, SkillType>(values.Length);
                foreach (var item in values) {
                    SkillTypeDictionary.Add(item.ToString().ToUpper(), item);
                }
            }

            if (InGameExperience.InGameEventDictionary == null) {
                var values = (InGameEvent[])Enum.GetValues(typeof(InGameEvent));
                InGameExperience.InGameEventDictionary = new Dictionary<String, InGameEvent>(values.Length);
                foreach (var item in values) {
                    InGameEventDictionary.Add(item.ToString().ToUpper(), item);
                }
            }

            if (InGameExperience.PlayerRoleDictionary == null) {
                var values = (PlayerRole[])Enum.GetValues(typeof(PlayerRole));
                InGameExperience.PlayerRoleDictionary = new Dictionary<String, PlayerRole>(values.Length);
                foreach (var item in values) {
                    PlayerRoleDictionary.Add(item.ToString().ToUpper(), item);
                }
            }

            if (InGameExperience.TierDictionary == null) {
                var values = (Tier[])Enum.GetValues(typeof(Tier));
                InGameExperience.TierDictionary = new Dictionary<String, Tier>(values.Length);
                foreach (var item in values) {
                    TierDictionary.Add(item.ToString().ToUpper(), item);
                }
            }
        }

        /// <summary>
        /// Any outcome other than Positive (a successful steal) becomes UnsupportedEvent, which normally has no table
        /// entries, so updating with it changes nothing.
        /// </summary>
        public static InGameEvent StealAttempToEvent(Outcome outcome) {
            switch(outcome){
                case Outcome.Positive:
                    return InGameEvent.StealAttemptYes;
                default:
                    return InGameEvent.UnsupportedEvent;
            }
        }

        /// <summary>
        /// Each listed at-bat outcome maps to its matching event; any other value becomes
        /// UnsupportedEvent.
        /// </summary>
        public static InGameEvent AtBatToEvent(AtBat outcome){
            switch (outcome) {
                case AtBat.HitBall:
                    return InGameEvent.AtBatOutcomesHitBall;
                case AtBat.HitByPitch:
                    return InGameEvent.AtBatOutcomesHitByPitch;
                case AtBat.Out:
                    return InGameEvent.AtBatOutcomesOut;
                case AtBat.Walk:
                    return InGameEvent.AtBatOutcomesWalk;
                case AtBat.WildPitch:
                    return InGameEvent.AtBatOutcomesWildPitch;
                default:
                    return InGameEvent.UnsupportedEvent;
            }
        }

        /// <summary>
        /// Maps each hit depth to its event, for example DeepOutField to
        /// HitDepthOutcomesDeepOutfield; unknown values become UnsupportedEvent.
        /// </summary>
        public static InGameEvent HitDepthToEvent(HitDepth outcome) {
            switch (outcome) {
                case HitDepth.Bunt:
                    return InGameEvent.HitDepthOutcomesBunt;
                case HitDepth.DeepOutField:
                    return InGameEvent.HitDepthOutcomesDeepOutfield;
                case HitDepth.HomeRun:
                    return InGameEvent.HitDepthOutcomesHomeRun;
                case HitDepth.Infield:
                    return InGameEvent.HitDepthOutcomesInfield;
                case HitDepth.Outfield:
                    return InGameEvent.HitDepthOutcomesOutfield;
                case HitDepth.PopFly:
                    return InGameEvent.HitDepthOutcomesPopfly;
                default:
                    return InGameEvent.UnsupportedEvent;
            }
        }

        /// <summary>
        /// Maps the three field results by name; any other value becomes UnsupportedEvent.
        /// </summary>
        public static InGameEvent FieldResultToEvent(FieldResult outcome) {
            switch (outcome) {
                case FieldResult.CaughtOut:
                    return InGameEvent.CaughtOut;
                case FieldResult.Error:
                    return InGameEvent.Error;
                case FieldResult.Fielded:
                    return InGameEvent.Fielded;
                default:
                    return InGameEvent.UnsupportedEvent;
            }
        }

        /// <summary>
        /// Counts 0 through 4 map to their own events; any other count, such as 5 or -1, becomes
        /// UnsupportedEvent.
        /// </summary>
        public static InGameEvent BasesRunToEvent(Int32 basesRun) {
            switch (basesRun) {
                case 0:
                    return InGameEvent.BaseRunDecisionNone;
                case 1:
                    return InGameEvent.BaseRunDecisionOne;
                case 2:
                    return InGameEvent.BaseRunDecisionTwo;
                case 3:
                    return InGameEvent.BaseRunDecisionThree;
                case 4:
                    return InGameEvent.BaseRunDecisionFour;
                default:
                    return InGameEvent.UnsupportedEvent;
            }
        }

        /// <summary>
        /// Only Safe gives ThrowOutSuccessSafe; every other value, including any unlisted one, is
        /// treated as an out, so this converter never yields UnsupportedEvent.
        /// </summary>
        public static InGameEvent ThrowingResultToEvent(ThrowOutOutcome outcome) {
            switch (outcome) {
                case ThrowOutOutcome.Safe:
                    return InGameEvent.ThrowOutSuccessSafe;
                default:
                    return InGameEvent.ThrowOutSuccessOut;
            }
        }
        #endregion

        /// <summary>
        /// Throws if the attribute is missing. Values are parsed with the invariant culture, so the
        /// XML uses a dot as the decimal separator.
        /// </summary>
        private static Single attributeAsFloat(XElement element, String attribute) {
            return Convert.ToSingle(element.Attribute(attribute).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Malformed XML throws from XDocument.Parse before any table is touched.
        /// </summary>
        public void LoadFromString(String text) {
            LoadFromDocument(XDocument.Parse(text, LoadOptions.None));
        }

        /// <summary>
        /// Works like LoadFromString, reading the text of a Unity TextAsset.
        /// </summary>
        public void LoadFromTextAsset(TextAsset asset) {
            XDocument document = XDocument.Parse(asset.text, LoadOptions.None);

            this.LoadFromDocument(document);
        }

        /// <summary>
        /// Expects a root element CYVERA with InGameExperience, EventOpponent, Position, Tier and
        /// Effort children; a missing element causes a null dereference. Entries are added to the
        /// existing tables, so loading twice throws on duplicate keys.
        /// </summary>
        public void LoadFromDocument(XDocument doc) {
            // All five sections are collected before any table changes, so a missing section
            // throws with the tables untouched; an error inside a later loop still leaves the
            // earlier tables filled.
            var inGameExperienceEntries = doc.Element("CYVERA").Element("InGameExperience").Elements("Experience").ToArray();

            var eventOpponentEntries = doc.Element("CYVERA").Element("EventOpponent").Elements("Match").ToArray();

            var skillPositionEntries = doc.Element("CYVERA").Element("Position").Elements("Entry").ToArray();

            var skillTierEntries = doc.Element("CYVERA").Element("Tier").Elements("Entry").ToArray();

            var skillEffortEntries = doc.Element("CYVERA").Element("Effort").Elements("Entry").ToArray();

            // Each Experience element needs role, skill, event and value attributes; an unknown
            // name throws KeyNotFoundException from the lookup table, and a repeated combination
            // throws from Add.
            foreach (var item in inGameExperienceEntries) {
                InGameExperienceKey key = new InGameExperienceKey() {
                    Role = FieldRoleDictionary[item.Attribute("role").Value.ToUpper()],
                    Skill = SkillTypeDictionary[item.Attribute("skill").Value.ToUpper()],
                    InGameEvent = InGameEventDictionary[item.Attribute("event").Value.ToUpper()]
                };
                _inGameExperienceEntries.Add(key,
                    attributeAsFloat(item, "value"));
            }

            // Match elements name the role whose player becomes the opponent for this role and
            // event; the opponent attribute must also be a FieldRole name.
            foreach (var item in eventOpponentEntries) {
                _eventOpponentEntries.Add(new EventOpponentKey() {
                        Role = FieldRoleDictionary[item.Attribute("role").Value.ToUpper()],
                        InGameEvent = InGameEventDictionary[item.Attribute("event").Value.ToUpper()]
                    },
                    FieldRoleDictionary[item.Attribute("opponent").Value.ToUpper()]
                );
            }

            foreach (var item in skillPositionEntries) {
                // Position may carry a league suffix after an underscore: "PITCHER_NL" gives role
                // PITCHER with league NATIONAL, "PITCHER_AL" or any other suffix gives AMERICAN,
                // and "PITCHER" alone gives a null league. Only the first two pieces of the split
                // are used.
                var startDash = item.Attribute("position").Value.ToUpper();
                var splitDash = startDash.Split(new Char[] { '_' });
                var position = splitDash[0].ToUpper();
                String league;

                if (splitDash.Length > 1) {
                    league = splitDash[1].ToUpper() == "NL" ? "NATIONAL" : "AMERICAN";
                } else {
                    league = null;
                }

                // These league strings must equal what UpdateSkillsByEvent builds from the
                // franchise league name uppercased. Non-pitcher entries must have no suffix,
                // because lookups use a null league for them.
                _positionEntries.Add(new SkillPositionKey() {
                        Role = PlayerRoleDictionary[position],
                        League = league,
                        Skill = SkillTypeDictionary[item.Attribute("skill").Value.ToUpper()]
                    },
                    attributeAsFloat(item, "value")
                );
            }

            foreach (var item in skillTierEntries) {
                // Tier entries pair a Tier name with a skill.
                _tierEntries.Add(new SkillTierKey() {
                        Tier = TierDictionary[item.Attribute("tier").Value.ToUpper()],
                        Skill = SkillTypeDictionary[item.Attribute("skill").Value.ToUpper()]
                    },
                    attributeAsFloat(item, "value")
                );
            }

            foreach (var item in skillEffortEntries) {
                // Effort is parsed with Convert.ToInt32, so non-integer text throws
                // FormatException; lookups later need exactly the same integer.
                _effortEntries.Add(new SkillEffortKey() {
                        Skill = SkillTypeDictionary[item.Attribute("skill").Value.ToUpper()],
                        Effort = Convert.ToInt32(item.Attribute("effort").Value)
                    },
                    attributeAsFloat(item, "value")
                );
            }
        }

        public void GetInGameExperienceBaseValue(
            PlayerRole role,
            SkillType skill) {
            
        }

        //this function will be called every time an event is 
        //registered in the new gameplay pipeline. 

        //pass in based on detecting which player (pitcher, catcher, base, fielder)
        //performed the in game event registered in this turn.

        //inGameEvent passed in should be close to specific thing, AtBat->Swing (HitBall, Out, etc.),
        //HitDepth, FieldResult, Steal, etc, and it should not be UnsupportEvent. 
        public void UpdateSkillsByEvent(
            //the player role controlled by player,
            FieldRole humanPlayerRole,
            //pitcher that is pitching in this turn
            IPlayer pitcher,
            //catcher that involved in this turn
            IPlayer catcher,
            //fielder who made the play (pitch etc.)
            IPlayer fielder,
            //base who filded in this position
            IPlayer baseman,
            //batter
            IPlayer hitter,
            //the runner that runs in on base.
            IPlayer runner,
            //the tier for game
            Tier tier, 
            //the effor that human player spent
            Int32 effort, 
            //the event that is going to update,
            InGameEvent inGameEvent) {

            EventOpponentKey eventOpponentKey = new EventOpponentKey() {
                InGameEvent = inGameEvent,
                Role = humanPlayerRole
            };

            FieldRole fieldRole;

            // Looked up by the human's role and the event. A missing entry makes fieldRole equal
            // the human's role, which later keeps the scaling at 1.
            if (_eventOpponentEntries.ContainsKey(eventOpponentKey)) {
                fieldRole = _eventOpponentEntries[eventOpponentKey];
            } else {
                fieldRole = humanPlayerRole;
            }

            // Both start as the baseman, so a role value matched by neither switch falls back to
            // that slot.
            IPlayer opponent = baseman, player = baseman;
            // The acting player is whoever fills the human's role, for example the hitter when the
            // human bats.
            switch (humanPlayerRole) {
                case FieldRole.Baseman:
                    player = baseman;
                    break;
                case FieldRole.Batter:
                    player = hitter;
                    break;
                case FieldRole.Catcher:
                    player = catcher;
                    break;
                case FieldRole.Fielder:
                    player = fielder;
                    break;
                case FieldRole.Pitcher:
                    player = pitcher;
                    break;
                case FieldRole.Runner:
                    player = runner;
                    break;
            }
            // The opponent comes from the mapped role; when there was no mapping, this is the
            // acting player itself.
            switch(fieldRole) {
                
                case FieldRole.Baseman:
                    opponent = baseman;
                    break;
                case FieldRole.Batter:
                    opponent = hitter;
                    break;
                case FieldRole.Catcher:
                    opponent = catcher;
                    break;
                case FieldRole.Fielder:
                    opponent = fielder;
                    break;
                case FieldRole.Pitcher:
                    opponent = pitcher;
                    break;
                case FieldRole.Runner:
                    opponent = runner;
                    break;
            }

            // Scaling stays 1 unless the mapped role differs. Otherwise Skill.MaxLevel minus the
            // level gap is divided by 100, clamped to 0.01–2 and squared, so the result lies
            // between 0.0001 and 4 and shrinks as the player out-levels the opponent. A numerator
            // of 80 gives 0.8 squared = 0.64, and a numerator of 250 clamps to 2, giving 4.
            Single opponentScalingValue = 1;
            if (fieldRole != humanPlayerRole) {
                
                // Both players are dereferenced here, so the slots for the human's role and the
                // mapped role must be non-null whenever the roles differ.
                Single playerLevel = player.GetSkill(SkillType.OVR).ToLevel();
                Single opponentLevel = opponent.GetSkill(SkillType.OVR).ToLevel();

                opponentScalingValue = Mathf.Pow(
                        Mathf.Clamp(
                            (Skill.MaxLevel - (playerLevel - opponentLevel)) / 100.0f, 
                            0.01f, 
                            2.0f
                        ), 
                        2.0f
                    );
            }

            // Keys are created once and overwritten on each iteration; this works because they are
            // only used for lookups and are never inserted into a table.
            InGameExperienceKey inGameExperienceKey = new InGameExperienceKey();
            SkillPositionKey skillPositionKey = new SkillPositionKey();
            SkillTierKey skillTierKey = new SkillTierKey();
            SkillEffortKey skillEffortKey = new SkillEffortKey();

            SkillType[] skillEnumArray;
            // The player that compares == to the game state's HumanPlayer has every SkillType
            // considered; any other player gets only ENERGY and FORM.
            if (player == CYVERAGameState.Instance.HumanPlayer) {
                skillEnumArray = (SkillType[])Enum.GetValues(typeof(SkillType));
            } else {
                skillEnumArray = new SkillType[] { SkillType.ENERGY, SkillType.FORM };
            }

            foreach (var item in skillEnumArray) {
                inGameExperienceKey.InGameEvent = inGameEvent;
                inGameExperienceKey.Skill = item;
                inGameExperienceKey.Role = humanPlayerRole;

                skillPositionKey.Skill = item;
                // League is filled only for pitchers, from the franchise league uppercased, so it
                // must match the NATIONAL or AMERICAN strings produced from position suffixes at
                // load.
                skillPositionKey.Role = player.Role;
                skillPositionKey.League = player.Role == PlayerRole.Pitcher ? player.Team.TeamFranchise.League.ToUpper() : null;

                skillTierKey.Skill = item;
                skillTierKey.Tier = tier;

                skillEffortKey.Effort = effort;
                skillEffortKey.Skill = item;

                // A skill is skipped unless all four tables hold an entry; this is how
                // UnsupportedEvent, unlisted efforts and unlisted roles or leagues leave players
                // unchanged.
                if (_inGameExperienceEntries.ContainsKey(inGameExperienceKey) && 
                    _positionEntries.ContainsKey(skillPositionKey) && 
                    _tierEntries.ContainsKey(skillTierKey) && 
                    _effortEntries.ContainsKey(skillEffortKey)) {
                    Single a = _inGameExperienceEntries[inGameExperienceKey];
                    Single b = _positionEntries[skillPositionKey];
                    Single c = _tierEntries[skillTierKey];
                    Single d = _effortEntries[skillEffortKey];

                    // Product of the four factors and the scaling, for example 0.5 × 1.2 × 1 × 0.8
                    // × 0.64 = 0.3072; a negative product means a loss.
                    Single value = _inGameExperienceEntries[inGameExperienceKey] *
                        _positionEntries[skillPositionKey] *
                        _tierEntries[skillTierKey] *
                        _effortEntries[skillEffortKey] *
                        opponentScalingValue;

                    // Applied only to energy decreases, and only for players that are not
                    // simulated interactively.
                    Single energyMultiplier = player.InteractiveSim ? 1 : Constants.NonInteractiveEnergyDecreaseMultiplier;

                    // Form and energy treat value as a fraction of their maximum: 0.3072 raises
                    // form by 0.3072 × MaxForm, and -0.1 lowers it by 0.1 × MaxForm. The sign
                    // split keeps the amount passed to the method positive.
                    if (item == SkillType.FORM) {
                        if (value < 0) {
                            player.DecreaseFormInGame(-1 * value * Constants.MaxForm);
                        } else {
                            player.IncreaseFormInGame(value * Constants.MaxForm);
                        }
                    } else if (item == SkillType.ENERGY) {
                        // Losses are scaled by energyMultiplier; gains are not.
                        if (value < 0) {
                            player.DecreaseEnergy(-1 * value * Constants.MaxEnergy * energyMultiplier);
                        } else {
                            player.IncreaseEnergy(value * Constants.MaxEnergy);
                        }
                    } else {
                        // Other skills receive the raw value, which may be negative.
                        player.GetSkill(item).IncreaseInGame(value);
                    }
                }
            }
        }

        //call this function when player registers a steal attempt event. 
        public void UpdateSkillsByStealAttempt(
            FieldRole humanPlayerRole,
            IPlayer pitcher,
            IPlayer catcher,
            IPlayer fielder,
            IPlayer baseman,
            IPlayer hitter,
            IPlayer runner,
            Tier tier,
            Int32 effort,
            Outcome outcome
            ) {
            // Converts the outcome and delegates with the same player slots, tier and effort.
            UpdateSkillsByEvent(humanPlayerRole, pitcher, catcher, fielder, baseman, hitter, runner, tier, effort, StealAttempToEvent(outcome));
        }

        //call this after player registers batting outcome. 
        public void UpdateSkillsByBattingTurn(
            FieldRole humanPlayerRole,
            IPlayer pitcher,
            IPlayer catcher,
            IPlayer fielder,
            IPlayer baseman,
            IPlayer hitter,
            IPlayer runner,
            Tier tier,
            Int32 effort,
            AtBat outcome
            ) {
            // At-bat outcomes outside the five mapped ones reach UpdateSkillsByEvent as
            // UnsupportedEvent.
            UpdateSkillsByEvent(humanPlayerRole, pitcher, catcher, fielder, baseman, hitter, runner, tier, effort, AtBatToEvent(outcome));
        }

        public void UpdateSkillsByHitDepth(
            FieldRole humanPlayerRole,
            IPlayer pitcher,
            IPlayer catcher,
            IPlayer fielder,
            IPlayer baseman,
            IPlayer hitter,
            IPlayer runner,
            Tier tier,
            Int32 effort,
            HitDepth outcome
            ) {
            // Unlisted hit depths arrive as UnsupportedEvent and so find no table entries.
            UpdateSkillsByEvent(humanPlayerRole, pitcher, catcher, fielder, baseman, hitter, runner, tier, effort, HitDepthToEvent(outcome));
        }

        public void UpdateSkillsByFieldResult(
            FieldRole humanPlayerRole,
            IPlayer pitcher,
            IPlayer catcher,
            IPlayer fielder,
            IPlayer baseman,
            IPlayer hitter,
            IPlayer runner,
            Tier tier,
            Int32 effort,
            FieldResult outcome
            ) {
            // Any field result other than CaughtOut, Error or Fielded is passed on as
            // UnsupportedEvent.
            UpdateSkillsByEvent(humanPlayerRole, pitcher, catcher, fielder, baseman, hitter, runner, tier, effort, FieldResultToEvent(outcome));
        }

        public void UpdateSkillsByBasesRun(
            FieldRole humanPlayerRole,
            IPlayer pitcher,
            IPlayer catcher,
            IPlayer fielder,
            IPlayer baseman,
            IPlayer hitter,
            IPlayer runner,
            Tier tier,
            Int32 effort,
            Int32 basesRun
            ) {
            // Counts beyond 0–4, such as a basesRun of 5, are passed on as UnsupportedEvent.
            UpdateSkillsByEvent(humanPlayerRole, pitcher, catcher, fielder, baseman, hitter, runner, tier, effort, BasesRunToEvent(basesRun));
        }

        public void UpdateSkillsByThrowingResult(
            FieldRole humanPlayerRole,
            IPlayer pitcher,
            IPlayer catcher,
            IPlayer fielder,
            IPlayer baseman,
            IPlayer hitter,
            IPlayer runner,
            Tier tier,
            Int32 effort,
            ThrowOutOutcome outcome
            ) {
            // Always passes a real throw-out event, since ThrowingResultToEvent has no unsupported
            // fallback.
            UpdateSkillsByEvent(humanPlayerRole, pitcher, catcher, fielder, baseman, hitter, runner, tier, effort, ThrowingResultToEvent(outcome));
        }
    }
}
