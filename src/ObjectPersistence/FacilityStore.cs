using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence
{
    /// <summary>
    /// Facility levels from XML:
    /// &lt;CYVERA&gt;&lt;Facilities&gt;&lt;Facility id="0" type="Batting" level="0"&gt;&lt;Title/&gt;&lt;Description/&gt;&lt;Icon/&gt;
    /// &lt;Cost type="Coins" amount="100"/&gt;&lt;Effects&gt;&lt;Effect type="10"&gt;...&lt;/Effect&gt;&lt;/Effects&gt;&lt;/Facility&gt;...
    /// Levels of one type have consecutive ids in ascending level order (level 0 = not bought yet;
    /// buying entry Id+1 raises the level and applies that entry's Effects).
    /// </summary>
    public class FacilityStore
    {
        private List<Facility> _facilities = new List<Facility>();

        public void LoadFromDocument(XDocument document)
        {
            _facilities = document.Element("CYVERA").Element("Facilities").Elements("Facility").Select(e => new Facility(
                Convert.ToInt32(e.Attribute("id").Value),
                (ItemType)Enum.Parse(typeof(ItemType), e.Attribute("type").Value, true),
                e.Element("Title").Value, e.Element("Description").Value, e.Element("Icon").Value,
                Convert.ToInt32(e.Attribute("level").Value),
                Cost.CreateCost(e.Element("Cost")),
                e.Elements("Effects").Elements("Effect").Select(x => EffectFactory.Instance.CreateEffect(x)).ToArray())).ToList();

            Facility.MaxLevel = _facilities.Where(f => f.FacilityType != ItemType.Miscellaneous).Select(f => f.DurabilityRating).DefaultIfEmpty().Max();
            Facility.MaxMiscLevel = _facilities.Where(f => f.FacilityType == ItemType.Miscellaneous).Select(f => f.DurabilityRating).DefaultIfEmpty().Max();
        }

        public void LoadFromString(string text)
        {
            LoadFromDocument(XDocument.Parse(text));
        }

        public void LoadFromTextAsset(TextAsset asset)
        {
            LoadFromDocument(XDocument.Parse(asset.text));
        }

        public Facility[] GetFacilities()
        {
            return _facilities.ToArray();
        }

        public Facility GetFacilityById(int id)
        {
            return _facilities.Find(f => f.Id == id);
        }

        /// <summary>
        /// The current level of the type: the highest level bought, else the level-0 entry.
        /// </summary>
        public Facility GetVisibleFacilityByType(ItemType type)
        {
            List<Facility> levels = _facilities.Where(f => f.FacilityType == type).OrderBy(f => f.DurabilityRating).ToList();
            return levels.LastOrDefault(f => f.HasBeenPurchased()) ?? levels.FirstOrDefault();
        }

        public IEnumerable<Facility> GetVisibleFacilities()
        {
            return Enum.GetValues(typeof(ItemType)).Cast<ItemType>().Select(t => GetVisibleFacilityByType(t)).Where(f => f != null).ToList();
        }
    }
}
