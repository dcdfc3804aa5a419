/*
 * Equipment slots, as used by IPlayer.GetEquipmentInSlot.
 */
namespace ObjectPersistence
{
	public enum EquipmentType
	{
		Bat,
		Glove,
		HeadWear,
		Footwear,
		Accessory
	}
}
