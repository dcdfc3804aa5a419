/*
 * The four bases, starting at Home with value 0.
 */
namespace ObjectPersistence
{
	public enum FieldBase
	{
		Home,
		First,
		Second,
		Third
	}
}
