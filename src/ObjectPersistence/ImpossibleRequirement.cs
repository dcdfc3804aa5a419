/*
 * A requirement that never passes: IsMet returns false with no conditions, Clone returns a fresh
 * instance, and ToXElement writes an empty element under the caller's name because there is no
 * state to store.
 */
using System.Xml.Linq;

namespace ObjectPersistence
{
    public class ImpossibleRequirement : IRequirement
    {

        public ImpossibleRequirement()
        { }

        public bool IsMet()
        {
            return false;
        }

        public RequirementType RequirementType { get { return RequirementType.ImpossibleRequirement; } }

        public IRequirement Clone()
        {
            return new ImpossibleRequirement();
        }

        public XElement ToXElement(string elementName)
        {
            XElement element = new XElement(elementName);
            return element;
        }
    }
}
