/*
 * Right, left or switch; IPlayer.Hand holds one of these.
 */
namespace ObjectPersistence
{
	public enum Handedness
	{
		Right,
		Left,
		Switch
	}
}
