namespace ObjectPersistence
{
	/// <summary>
	/// Left to right across the field, as HitDirectionWeight.ToArray.
	/// </summary>
	public enum HitDirection
	{
		FarLeft,
		Left,
		Center,
		Right,
		FarRight
	}
}
