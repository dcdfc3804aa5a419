namespace ObjectPersistence
{
	/// <summary>
	/// Saved as a byte and by name; Scheduled is the default.
	/// </summary>
	public enum BallGameStatus
	{
		Scheduled,
		Finished
	}
}
