/*
 * A condition tested by IsMet; ItemStore builds these for purchase and visibility.
 */
namespace ObjectPersistence
{
    public interface IRequirement
    {
        bool IsMet();
        IRequirement Clone();
        RequirementType RequirementType { get; }
    }
}
