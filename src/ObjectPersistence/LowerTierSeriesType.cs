/*
 * Series kinds for lower tiers: division A, division B and the league.
 */
namespace ObjectPersistence
{
	public enum LowerTierSeriesType
	{
		DivisionA,
		DivisionB,
		League
	}
}
