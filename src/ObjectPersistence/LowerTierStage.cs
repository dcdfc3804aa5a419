/*
 * The two stages, division then league, in that value order.
 */
namespace ObjectPersistence
{
	public enum LowerTierStage
	{
		Division,
		League
	}
}
