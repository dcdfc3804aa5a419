/*
 * Outcome of a fielding chance: caught for an out, fielded, or error.
 */
namespace ObjectPersistence
{
	public enum FieldResult
	{
		CaughtOut,
		Fielded,
		Error
	}
}
