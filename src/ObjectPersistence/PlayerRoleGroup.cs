/*
 * Coarser role groupings in which Pitcher is 0 and the default, and no None member exists.
 */
namespace ObjectPersistence
{
	public enum PlayerRoleGroup
	{
		Pitcher,
		Catcher,
		Infielder,
		Outfielder,
		DesignatedHitter
	}
}
