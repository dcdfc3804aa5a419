namespace ObjectPersistence
{
	/// <summary>
	/// Home to Third match the base indexes; Mound means no throw to a base.
	/// </summary>
	public enum BaseThrowOutcome
	{
		Home,
		FirstBase,
		SecondBase,
		ThirdBase,
		Mound
	}
}
