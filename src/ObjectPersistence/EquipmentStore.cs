using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// The gear catalog, in file order. Callers clone an entry before owning it.
    /// </summary>
    public class EquipmentStore
    {
        private Equipment[] _equipment = new Equipment[0];

        public EquipmentStore()
        {
        }

        public Equipment[] GetEquipment()
        {
            return _equipment;
        }

        /// <summary>
        /// Null when no entry has the id.
        /// </summary>
        public Equipment GetEquipmentByID(int id)
        {
            return System.Array.Find(_equipment, e => e.Id == id);
        }

        public void LoadFromTextAsset(UnityEngine.TextAsset asset)
        {
            LoadFromDocument(XDocument.Parse(asset.text));
        }

        public void LoadFromString(string text)
        {
            LoadFromDocument(XDocument.Parse(text));
        }

        public void LoadFromDocument(XDocument document)
        {
            _equipment = document.Element("CYVERA").Elements("Equipment").Select(e => new Equipment(e)).ToArray();
        }
    }
}
