namespace ObjectPersistence
{
	/// <summary>
	/// The first four names match SkillGroupType names; they are converted by name.
	/// </summary>
	public enum ItemType
	{
		Batting,
		Pitching,
		Fielding,
		Running,
		Miscellaneous
	}
}
