/*
 * Kinds of AAA series: four divisions, two leagues and the Championship.
 */
namespace ObjectPersistence
{
	public enum AAASeriesType
	{
		InternationalDivisionA,
		InternationalDivisionB,
		AmericanDivisionA,
		AmericanDivisionB,
		AmericanLeague,
		InternationalLeague,
		Championship
	}
}
