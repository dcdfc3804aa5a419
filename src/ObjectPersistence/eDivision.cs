/*
 * Division names with explicit values 0 to 14 in four groups: compass points, the -ern forms,
 * paired American and Pacific halves, and three named divisions.
 */
namespace ObjectPersistence
{
    public enum eDivision
    {
        East = 0,
        Central = 1,
        West = 2,
        North = 3,
        South = 4,

        Eastern = 5,
        Western = 6,
        Northern = 7,
        Southern = 8,
        
        American_Northern = 9,
        American_Southern = 10,
        Pacific_Northern = 11,
        Pacific_Southern = 12,

        McNamara = 13,
        Stedler = 14,
        Pinckney = 15
    }
}
