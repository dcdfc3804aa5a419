/*
 * Time spans numbered explicitly from Inning at 1 to Year at 8, so the default value 0 names no
 * member.
 */
namespace ObjectPersistence
{
    public enum TimePeriod
    {
        Inning = 1,
        Game = 2,
        TrainingSession = 3,
        Day = 4,
        Week = 5,
        Month = 6,
        Season = 7,
        Year = 8
    }
}
