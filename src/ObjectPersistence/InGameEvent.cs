namespace ObjectPersistence
{
	/// <summary>
	/// Names are read from XML upper-cased, so no two may differ only in case.
	/// </summary>
	public enum InGameEvent
	{
		UnsupportedEvent,
		StealAttemptYes,
		AtBatOutcomesOut,
		AtBatOutcomesWalk,
		AtBatOutcomesHitBall,
		AtBatOutcomesHitByPitch,
		AtBatOutcomesWildPitch,
		HitDepthOutcomesBunt,
		HitDepthOutcomesInfield,
		HitDepthOutcomesOutfield,
		HitDepthOutcomesDeepOutfield,
		HitDepthOutcomesHomeRun,
		HitDepthOutcomesPopfly,
		CaughtOut,
		Fielded,
		Error,
		BaseRunDecisionNone,
		BaseRunDecisionOne,
		BaseRunDecisionTwo,
		BaseRunDecisionThree,
		BaseRunDecisionFour,
		ThrowOutSuccessOut,
		ThrowOutSuccessSafe
	}
}
