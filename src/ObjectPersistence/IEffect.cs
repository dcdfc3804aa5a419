/*
 * Contract that AbstractEffect implements: Apply takes the id of the item the effect comes from,
 * Remove undoes it, and effects can be cloned and saved as XML.
 */
using System.Xml.Linq;

namespace ObjectPersistence
{
    public interface IEffect
    {
        EffectType EffectType { get; }
        int SourceItemID { get; }
        Durability Durability { get; }
        float EffectValue { get; }
        void Apply(int sourceItemId);
        void Remove();
        IEffect Clone();
        XElement ToXElement(string elementName);
    }
}
