/*
 * Loads the currency packs from XML into a list that each load replaces whole. The text-asset and
 * string loaders both parse their input and pass the document on to LoadFromDocument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// The currency packs on sale, in file order.
    /// </summary>
    public class CurrencyStore
    {
        public static readonly string CoinDoublerProductID = "coin_doubler";
        public static readonly string MLBuckDoublerProductID = "mlbuck_doubler";

        private List<CurrencyItem> _items = new List<CurrencyItem>();

        public CurrencyStore()
        {
        }

        public IEnumerable<CurrencyItem> GetCurrencyItems()
        {
            // Returns the stored list itself rather than a copy; a later load swaps in a new list
            // without changing one already handed out.
            return _items;
        }

        public void LoadFromTextAsset(UnityEngine.TextAsset asset)
        {
            LoadFromDocument(XDocument.Parse(asset.text));
        }

        public void LoadFromString(string text)
        {
            LoadFromDocument(XDocument.Parse(text));
        }

        /// <summary>
        /// Each CurrencyItem needs a productId attribute and Title, Description, Icon, Cost and
        /// Effect elements.
        /// </summary>
        public void LoadFromDocument(XDocument document)
        {
            // Every entry is built before the assignment, so a missing attribute or element throws
            // out of ToList and leaves the previous list in place; cost and effect parsing are
            // left to Cost.CreateCost and the EffectFactory.
            _items = document.Element("CYVERA").Elements("CurrencyItem").Select(e => new CurrencyItem
            {
                ProductID = e.Attribute("productId").Value,
                Title = e.Element("Title").Value,
                Description = e.Element("Description").Value,
                IconName = e.Element("Icon").Value,
                Cost = Cost.CreateCost(e.Element("Cost")),
                Effect = EffectFactory.Instance.CreateEffect(e.Element("Effect"))
            }).ToList();
        }
    }
}
