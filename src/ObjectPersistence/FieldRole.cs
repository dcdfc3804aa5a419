/*
 * Six field roles, Pitcher first with value 0 and Runner last.
 */
namespace ObjectPersistence
{
	public enum FieldRole
	{
		Pitcher,
		Catcher,
		Batter,
		Fielder,
		Baseman,
		Runner
	}
}
