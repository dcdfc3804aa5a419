namespace ObjectPersistence {
	/// <summary>
	/// Dictionary key of the steal table: the runner's base plus which bases are taken.
	/// </summary>
	public struct BaseStatusAndRunnerLocation {
		public int RunnerLocation;
		public bool OnFirst, OnSecond, OnThird;

		public BaseStatusAndRunnerLocation(int runnerLocation, bool onFirst, bool onSecond, bool onThird) {
			RunnerLocation = runnerLocation;
			OnFirst = onFirst;
			OnSecond = onSecond;
			OnThird = onThird;
		}
	}
}
