/*
 * Holds a price as an amount, a currency type and a discount, and converts it to and from an XML
 * element and display strings. CreateCost reads the same attributes that ToXElement writes, so a
 * cost survives a round trip. The type is written as the enum name and upper-cased on read, and
 * any name the switch does not match falls back to in-game currency. Amounts are written and
 * parsed in invariant form.
 */
using System;
using System.Globalization;

using System.Xml.Linq;

namespace ObjectPersistence
{
    [Serializable]
    public class Cost
    {
        #region Fields

        public float Amount;
        public CurrencyType CurrencyType;
        /// <summary>
        /// Holds -1 when no discount was given, both from the constructor default and from
        /// CreateCost.
        /// </summary>
        public float Discount;

        #endregion

        #region Constructors

        public Cost(float amount, CurrencyType type, float discount = -1f)
        {
            this.Amount = amount;
            this.CurrencyType = type;
            this.Discount = discount;
        }

        /// <summary>
        /// Builds a field-by-field copy, so later changes to either instance do not affect the
        /// other.
        /// </summary>
        public Cost(Cost cost)
        {
            this.Copy(cost);
        }

        #endregion

        #region Library Methods

        public void Copy(Cost cost)
        {
            this.Amount = cost.Amount;
            this.CurrencyType = cost.CurrencyType;
            this.Discount = cost.Discount;
        }

        public Cost Clone()
        {
            return new Cost(this);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// The attribute must exist; an empty value gives 0 instead of a parse failure.
        /// </summary>
        private static float attributeAsFloat(XElement element, string attributeName)
        {
            if (string.IsNullOrEmpty(element.Attribute(attributeName).Value))
            {
                return 0f;
            }
            return Convert.ToSingle(element.Attribute(attributeName).Value, CultureInfo.InvariantCulture);
        }



        public static Cost CreateCost(XElement element)
        {
            string type = element.Attribute("type").Value;
            float amount = attributeAsFloat(element, "amount");
            // Stays -1 unless a non-empty discount attribute is present.
            float discount = -1f;
            
            if (element.Attribute("discount") != null && !string.IsNullOrEmpty(element.Attribute("discount").Value))
            {
                discount = attributeAsFloat(element, "discount");
            }

            CurrencyType currencyType = CurrencyType.InGameCurrency;
            // The match ignores case, so "coins" and "COINS" both map to in-game currency; unknown
            // strings keep the default.
            switch (type.ToUpper())
            {
                case "FREE": currencyType = CurrencyType.Free; break;
                case "COINS": currencyType = CurrencyType.InGameCurrency; break;
                case "MLBUCKS": currencyType = CurrencyType.MLBucks; break;
                case "REALMONEY": currencyType = CurrencyType.RealMoney; break;
            }
            return new Cost(amount, currencyType, discount);
        }

        #endregion

        #region Serialization / Persistence

            public XElement ToXElement(string name)
            {
                // Discount is always written, including -1, and CreateCost reads -1 back
                // unchanged.
                return new XElement(name, new XAttribute("amount", Amount), new XAttribute("type", CurrencyType.ToString()), new XAttribute("discount", Discount));
            }

        #endregion

        #region Overriden Methods
            public string ToDebugString()
            {
                return "Type: " + CurrencyType.ToString() + " - Amount: " + Amount;
            }

            public override string ToString()
            {
                // Free and any other unlisted type fall through to the raw amount followed by "?";
                // for example, a free cost of 0 shows as "0?".
                switch (CurrencyType)
                {
                    case CurrencyType.InGameCurrency:
                        return "(coin)" + Amount.ToString("F0");
                    case CurrencyType.MLBucks:
                        return "(buck)" + Amount.ToString("F0");
                    case CurrencyType.RealMoney:
                        // "C" formats with the current culture's currency symbol and decimals,
                        // while "F0" rounds to a whole number, so 12.6 coins shows as "(coin)13".
                        return Amount.ToString("C");
                }
                return Amount.ToString() + "?";
            }

            public string ToPlainString()
            {
                switch (CurrencyType)
                {
                    case CurrencyType.InGameCurrency:
                        return Amount.ToString("F0");
                    case CurrencyType.MLBucks:
                        return Amount.ToString("F0");
                    case CurrencyType.RealMoney:
                        return Amount.ToString("C");
                }
                return Amount.ToString() + "?";
            }
        #endregion
    }
}
