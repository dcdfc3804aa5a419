namespace ObjectPersistence
{
	// MicroGamesManager's field zones are listed in this order and looked up by the number.
	public enum BallLocation
	{
		CatcherZone,
		PitcherZone,
		FarRightInfield,
		RightInfield,
		LeftInfield,
		FarLeftInfield,
		ShallowLeftOutfield,
		DeepLeftOutfield,
		ShallowCenterOutfield,
		DeepCenterOutfield,
		ShallowRightOutfield,
		DeepRightOutfield
	}
}
