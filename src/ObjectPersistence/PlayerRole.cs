/*
 * Ten field roles plus None, which is 0 and the default.
 */
namespace ObjectPersistence
{
	public enum PlayerRole
	{
		None,
		Pitcher,
		Catcher,
		FirstBaseman,
		SecondBaseman,
		ThirdBaseman,
		Shortstop,
		LeftFielder,
		CenterFielder,
		RightFielder,
		DesignatedHitter
	}
}
