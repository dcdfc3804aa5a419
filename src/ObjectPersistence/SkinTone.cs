/*
 * Three skin tone values numbered 0 to 2 in declared order.
 */
namespace ObjectPersistence
{
	public enum SkinTone
	{
		Lightest,
		Light,
		LeastLight
	}
}
