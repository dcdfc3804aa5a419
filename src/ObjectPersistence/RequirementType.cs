/*
 * Three requirement kinds in which ImpossibleRequirement is 0 and therefore the default value.
 */
namespace ObjectPersistence
{
	public enum RequirementType
	{
		ImpossibleRequirement,
		AlwaysMetRequirement,
		OwnFacilityRequirement
	}
}
