/*
 * Tracks a countdown that game events spend. For each listed DurabilityType, Hook subscribes a
 * decrement to the matching event on the CYVERAGameState singleton. When the count drops below 1,
 * OnDurabilityOver notifies its subscribers. The state round-trips through XML, can be deep-copied
 * and can be reset to its starting amount. Hook and Unhook must be used in pairs over the same
 * DurabilityTypes, because Unhook removes exactly the handlers Hook added; calling Hook twice
 * subscribes twice, and each event then decreases the count twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
    public class Durability
    {

        /// <summary>
        /// Counts down from initialAmount; Decrease never takes it below zero, though the XML
        /// constructor can load any integer.
        /// </summary>
        public int currentAmount;
        public int initialAmount;
        public DurabilityType[] DurabilityTypes;
        /// <summary>
        /// Set to true just before each firing. A handler may set it to false to keep every
        /// subscription after the event; otherwise all subscribers are dropped once the event has
        /// fired.
        /// </summary>
        public bool durabilityOverEventIsReadyToNull = true;


        /// <summary>
        /// Expects initialAmount and currentAmount attributes and a Types child that holds Type
        /// elements. A missing node causes a null dereference, and a name that Enum.Parse cannot
        /// match throws. Names are matched without regard to case.
        /// </summary>
        public Durability(XElement element)
        {
            currentAmount = attributeAsInt(element, "currentAmount");
            initialAmount = attributeAsInt(element, "initialAmount");

            XElement[] list = element.Element("Types").Elements("Type").ToArray();
            List<DurabilityType> types = new List<DurabilityType>();
            foreach (XElement e2 in list)
            {
                DurabilityType type = (DurabilityType)Enum.Parse(typeof(DurabilityType), e2.Value, true);
                types.Add(type);
            }
            DurabilityTypes = types.ToArray();
        }

        /// <summary>
        /// Starts full. The types array is copied, so later changes to the caller's array do not
        /// reach this instance.
        /// </summary>
        public Durability(int amount, DurabilityType[] types)
        {
            currentAmount = amount;
            initialAmount = amount;
            DurabilityTypes = new DurabilityType[types.Length];
            types.CopyTo(DurabilityTypes, 0);
        }

        /// <summary>
        /// The new instance starts with no event subscribers and the flag set to true, because Copy
        /// transfers only the amounts and the types.
        /// </summary>
        public Durability(Durability durability)
        {
            Copy(durability);
        }

        public event OnDurabilityOverAction OnDurabilityOverEvent;
        /// <summary>
        /// Does nothing when there are no subscribers. Otherwise it resets the flag, runs the
        /// handlers, and clears the event unless a handler set the flag to false. A retained
        /// handler runs again on the next Decrease while the count is below 1.
        /// </summary>
        public void OnDurabilityOver()
        {
            if (OnDurabilityOverEvent != null)
            {
                durabilityOverEventIsReadyToNull = true;
                OnDurabilityOverEvent();
                if (durabilityOverEventIsReadyToNull)
                {
                    OnDurabilityOverEvent = null;
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws a FormatException on non-numeric text; a missing attribute fails
        /// on the null dereference before that.
        /// </summary>
        public static int attributeAsInt(XElement element, string attributeName)
        {
            return Convert.ToInt32(element.Attribute(attributeName).Value);
        }

        public int CurrentAmountLeft { get { return currentAmount; } }
        /// <summary>
        /// Float division: 3 left of 10 gives 0.3. An initialAmount of 0 gives NaN or infinity
        /// instead of throwing.
        /// </summary>
        public float CurrentPercentageLeft { get { return ((float)currentAmount / (float)initialAmount); } }

        /// <summary>
        /// Writes the same layout that the XML constructor reads, so amounts and types survive a
        /// round trip.
        /// </summary>
        public XElement ToXElement(string elementName)
        {
            XElement elementNugget = new XElement("Types");
            foreach (DurabilityType type in DurabilityTypes)
            {
                elementNugget.Add(new XElement("Type", type.ToString()));
            }

            XElement newElement = new XElement(elementName,
                                               new XAttribute("initialAmount", initialAmount),
                                               new XAttribute("currentAmount", currentAmount),
                                               elementNugget
                                                );
            return newElement;
        }

        /// <summary>
        /// Clamps at zero but fires OnDurabilityOver on every call while the count is below 1, not
        /// only on the step down. From 1, a call drops the count to 0 and fires; another call at 0
        /// fires again if any subscriber remains.
        /// </summary>
        public void Decrease()
        {
            if (currentAmount > 0)
            {
                currentAmount--;
            }

            if (currentAmount < 1)
            {
                OnDurabilityOver();
            }
        }

        /// <summary>
        /// Restores only the count; it leaves subscriptions and hooks as they are.
        /// </summary>
        public void Reset()
        {
            currentAmount = initialAmount;
        }

        /// <summary>
        /// True at zero, and also for negative values loaded from XML or passed to the constructor.
        /// </summary>
        public bool expired()
        {
            return currentAmount < 1;
        }


        public Durability Clone()
        {
            return new Durability(this);
        }

        /// <summary>
        /// Deep-copies the types array; the event and the flag are left untouched.
        /// </summary>
        public void Copy(Durability durability)
        {
            this.currentAmount = durability.currentAmount;
            this.initialAmount = durability.initialAmount;
            this.DurabilityTypes = new DurabilityType[durability.DurabilityTypes.Length];
            durability.DurabilityTypes.CopyTo(DurabilityTypes, 0);
        }

        /// <summary>
        /// A type with no case adds nothing. A type listed twice subscribes twice, so one event
        /// decreases the count twice.
        /// </summary>
        public void Hook()
        {
            foreach (DurabilityType type in DurabilityTypes)
            {
                switch (type)
                {
                    case DurabilityType.AtBat:
                        // The at-bat and base-run events pass arguments, so the adapters
                        // battingTurn and basesRun wrap Decrease to match their signatures.
                        CYVERAGameState.Instance.OnBattingTurnEvent += battingTurn;
                        break;
                    case DurabilityType.BatterFaced:
                        CYVERAGameState.Instance.OnBatterFacedEvent += Decrease;
                        break;
                    case DurabilityType.FieldingTouch:
                        CYVERAGameState.Instance.OnFieldingTouchEvent += Decrease;
                        break;
                    case DurabilityType.BaseRun:
                        CYVERAGameState.Instance.OnBaseRunEvent += basesRun;
                        break;
                    case DurabilityType.Innings:
                        CYVERAGameState.Instance.OnEndOfInningEvent += Decrease;
                        break;
                    case DurabilityType.Outs:
                        CYVERAGameState.Instance.OnOutEvent += Decrease;
                        break;
                    case DurabilityType.Games:
                        CYVERAGameState.Instance.OnEndOfGameEvent += Decrease;
                        break;
                    case DurabilityType.Days:
                        CYVERAGameState.Instance.OnEndOfDayEvent += Decrease;
                        break;
                    case DurabilityType.Months:
                        CYVERAGameState.Instance.OnEndOfMonthEvent += Decrease;
                        break;
                    case DurabilityType.Seasons:
                        CYVERAGameState.Instance.OnEndOfSeasonEvent += Decrease;
                        break;
                    case DurabilityType.Years:
                        CYVERAGameState.Instance.OnEndOfYearEvent += Decrease;
                        break;
                    case DurabilityType.TrainBatting:
                        CYVERAGameState.Instance.OnTrainedBattingEvent += Decrease;
                        break;
                    case DurabilityType.TrainFielding:
                        CYVERAGameState.Instance.OnTrainedFieldingEvent += Decrease;
                        break;
                    case DurabilityType.TrainPitching:
                        CYVERAGameState.Instance.OnTrainedPitchingEvent += Decrease;
                        break;
                    case DurabilityType.TrainRunning:
                        CYVERAGameState.Instance.OnTrainedRunningEvent += Decrease;
                        break;
                }
            }
        }


        /// <summary>
        /// The handlers are method groups on this instance, so each removal matches a delegate that
        /// Hook added. Removing a handler that was never added leaves the event unchanged.
        /// </summary>
        public void Unhook()
        {
            foreach (DurabilityType type in DurabilityTypes)
            {
                switch (type)
                {
                    case DurabilityType.AtBat:
                        CYVERAGameState.Instance.OnBattingTurnEvent -= battingTurn;
                        break;
                    case DurabilityType.BatterFaced:
                        CYVERAGameState.Instance.OnBatterFacedEvent -= Decrease;
                        break;
                    case DurabilityType.FieldingTouch:
                        CYVERAGameState.Instance.OnFieldingTouchEvent -= Decrease;
                        break;
                    case DurabilityType.BaseRun:
                        CYVERAGameState.Instance.OnBaseRunEvent -= basesRun;
                        break;
                    case DurabilityType.Innings:
                        CYVERAGameState.Instance.OnEndOfInningEvent -= Decrease;
                        break;
                    case DurabilityType.Outs:
                        CYVERAGameState.Instance.OnOutEvent -= Decrease;
                        break;
                    case DurabilityType.Games:
                        CYVERAGameState.Instance.OnEndOfGameEvent -= Decrease;
                        break;
                    case DurabilityType.Days:
                        CYVERAGameState.Instance.OnEndOfDayEvent -= Decrease;
                        break;
                    case DurabilityType.Months:
                        CYVERAGameState.Instance.OnEndOfMonthEvent -= Decrease;
                        break;
                    case DurabilityType.Seasons:
                        CYVERAGameState.Instance.OnEndOfSeasonEvent -= Decrease;
                        break;
                    case DurabilityType.Years:
                        CYVERAGameState.Instance.OnEndOfYearEvent -= Decrease;
                        break;
                    case DurabilityType.TrainBatting:
                        CYVERAGameState.Instance.OnTrainedBattingEvent -= Decrease;
                        break;
                    case DurabilityType.TrainFielding:
                        CYVERAGameState.Instance.OnTrainedFieldingEvent -= Decrease;
                        break;
                    case DurabilityType.TrainPitching:
                        CYVERAGameState.Instance.OnTrainedPitchingEvent -= Decrease;
                        break;
                    case DurabilityType.TrainRunning:
                        CYVERAGameState.Instance.OnTrainedRunningEvent -= Decrease;
                        break;
                }
            }
        }

        private void battingTurn(AtBat bat)
        {
            Decrease();
        }

        /// <summary>
        /// Decreases once per base: running 3 bases from 5 leaves 2, and zero or negative values
        /// change nothing. Once the count is at zero, each further iteration can fire
        /// OnDurabilityOver again.
        /// </summary>
        private void basesRun(int bases)
        {
            for (int u = 0; u < bases; u++)
            {
                Decrease();
            }
        }
    }

}
