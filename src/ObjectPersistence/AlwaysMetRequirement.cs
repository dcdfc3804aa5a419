/*
 * A requirement that always passes: IsMet returns true with no conditions, Clone returns a fresh
 * instance, and ToXElement writes an empty element under the caller's name because there is no
 * state to store.
 */
using System.Xml.Linq;

namespace ObjectPersistence
{
    public class AlwaysMetRequirement : IRequirement
    {

        public AlwaysMetRequirement()
        { }

        public bool IsMet()
        {
            return true;
        }

        public RequirementType RequirementType { get { return RequirementType.AlwaysMetRequirement; } }

        public IRequirement Clone()
        {
            return new AlwaysMetRequirement();
        }

        public XElement ToXElement(string elementName)
        {
            XElement element = new XElement(elementName);
            return element;
        }
    }
}
