/// <summary>
/// Indexes MatchScreen's team array, so Home is 0 and Away is 1.
/// </summary>
public enum TeamSide
{
	Home,
	Away
}
