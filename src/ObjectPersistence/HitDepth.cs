namespace ObjectPersistence
{
	/// <summary>
	/// Order matches HitDepthWeight.ToArray; 2 and 3 are the outfield depths.
	/// </summary>
	public enum HitDepth
	{
		Bunt,
		Infield,
		Outfield,
		DeepOutField,
		HomeRun,
		PopFly
	}
}
