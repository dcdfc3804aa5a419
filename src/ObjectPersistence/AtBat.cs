namespace ObjectPersistence
{
	/// <summary>
	/// Order matches AtBatWeight.ToArray.
	/// </summary>
	public enum AtBat
	{
		Out,
		Walk,
		HitBall,
		HitByPitch,
		WildPitch
	}
}
