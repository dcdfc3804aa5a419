/*
 * Builds the store's Item list from XML and answers lookups on it. Every load replaces the list
 * whole and goes through LoadFromDocument, where createItem turns each Item element into an Item
 * with its effects and two requirement arrays. GetVisibleItems evaluates each item's IsVisible at
 * the moment it is called and keeps the result as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence
{
    /// <summary>
    /// Store items from XML:
    /// &lt;CYVERA&gt;&lt;Items&gt;&lt;Item id="0" type="Miscellaneous" hub="yes" midgame="no" rating="1"&gt;&lt;Title/&gt;&lt;Description/&gt;&lt;Icon/&gt;
    /// &lt;Cost type="Coins" amount="50"/&gt;&lt;Effects&gt;&lt;Effect type="0"&gt;&lt;Param1&gt;0.25&lt;/Param1&gt;&lt;/Effect&gt;&lt;/Effects&gt;
    /// [&lt;PurchaseRequirements&gt;|&lt;VisibilityRequirements&gt; &lt;Requirement type="OwnFacilityRequirement" id="3"/&gt;...]&lt;/Item&gt;...
    /// </summary>
    public class ItemStore
    {
        private List<Item> _items = new List<Item>();

        public void LoadFromDocument(XDocument document)
        {
            // ToList runs before the assignment, so one bad item throws and keeps the previous
            // list.
            _items = document.Element("CYVERA").Element("Items").Elements("Item").Select(e => createItem(e)).ToList();
        }

        public void LoadFromString(string text)
        {
            LoadFromDocument(XDocument.Parse(text));
        }

        public void LoadFromTextAsset(TextAsset asset)
        {
            LoadFromDocument(XDocument.Parse(asset.text));
        }

        private static Item createItem(XElement e)
        {
            // A missing id, type, hub, midgame or rating attribute, or a missing Title,
            // Description or Icon element, throws here; the type name ignores case. hub and
            // midgame are true only for YES in any case, so Yes counts while no or anything else
            // is false. An item with no Effects element gets an empty effect array.
            Item item = new Item(Convert.ToInt32(e.Attribute("id").Value), e.Element("Title").Value, e.Element("Description").Value,
                (ItemType)Enum.Parse(typeof(ItemType), e.Attribute("type").Value, true),
                e.Attribute("hub").Value.ToUpper() == "YES", e.Attribute("midgame").Value.ToUpper() == "YES",
                e.Element("Icon").Value, Convert.ToInt32(e.Attribute("rating").Value), Cost.CreateCost(e.Element("Cost")),
                e.Elements("Effects").Elements("Effect").Select(x => EffectFactory.Instance.CreateEffect(x)).ToArray());
            item.RequirementsForPurchase = createRequirements(e.Element("PurchaseRequirements"));
            item.RequirementsForVisibility = createRequirements(e.Element("VisibilityRequirements"));
            return item;
        }

        private static IRequirement[] createRequirements(XElement list)
        {
            // A missing requirement list yields an empty array rather than null.
            if (list == null)
            {
                return new IRequirement[] { };
            }
            return list.Elements("Requirement").Select(r => {
                // The type name ignores case and throws if it is not a RequirementType; known
                // types other than the two below become an ImpossibleRequirement.
                switch ((RequirementType)Enum.Parse(typeof(RequirementType), r.Attribute("type").Value, true))
                {
                    case RequirementType.AlwaysMetRequirement: return (IRequirement)new AlwaysMetRequirement();
                    case RequirementType.OwnFacilityRequirement: return new OwnFacilityRequirement(Convert.ToInt32(r.Attribute("id").Value));
                    default: return new ImpossibleRequirement();
                }
            }).ToArray();
        }

        public Item[] GetItems()
        {
            // Returns a fresh array, so callers can't change the store's list.
            return _items.ToArray();
        }

        public IEnumerable<Item> GetVisibleItems()
        {
            return _items.Where(i => i.IsVisible()).ToList();
        }

        public Item GetItemById(int id)
        {
            // Null when no item has the id; with duplicate ids, the first in file order wins.
            return _items.Find(i => i.Id == id);
        }
    }
}
