namespace ObjectPersistence
{
	public enum BallLocation
	{
		CatcherZone,
		PitcherZone,
		FarRightInfield,
		RightInfield,
		LeftInfield,
		FarLeftInfield,
		ShallowLeftOutfield,
		ShallowCenterOutfield,
		ShallowRightOutfield,
		DeepLeftOutfield,
		DeepCenterOutfield,
		DeepRightOutfield
	}
}
