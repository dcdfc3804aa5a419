/*
 * Units an effect's Durability counts in; MakeDurability parses these names ignoring case.
 */
namespace ObjectPersistence
{
	public enum DurabilityType
	{
		AtBat,
		BatterFaced,
		FieldingTouch,
		BaseRun,
		Innings,
		Outs,
		Games,
		Days,
		Months,
		Seasons,
		Years,
		TrainBatting,
		TrainFielding,
		TrainPitching,
		TrainRunning
	}
}
