/*
 * Playoff series slots, numbered implicitly from NationalWildCard at 0 to WorldSeries at 8, with
 * NationaLeague as the declared spelling.
 */
namespace ObjectPersistence
{
    public enum SeriesType
    {
        NationalWildCard, 
        AmericanWildCard, 
        AmericanDivisionTop, 
        AmericanDivisionBottom,
        NationalDivisionTop, 
        NationalDivisionBottom, 
        AmericanLeague, 
        NationaLeague, 
        WorldSeries
    }
}
