namespace ObjectPersistence
{
	/// <summary>
	/// Order matters: stages advance by +1 and StageStrings is indexed by value.
	/// </summary>
	public enum AAAStage
	{
		Division,
		League,
		Championship
	}
}
