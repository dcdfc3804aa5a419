/*
 * League names with explicit values, where Pacific_Coast is 3 though listed after Florida, so each
 * value from 0 to 15 is used exactly once.
 */
namespace ObjectPersistence
{
    public enum eLeague
    {
        American  = 0,
        National  = 1,
        International  = 2,

        Eastern  = 4,
        Southern  = 5,
        Texas  = 6,
        Carolina  = 7,
        Florida  = 8,

        Pacific_Coast  = 3,
        South_Atlantic  = 9,
        Midwest  = 10,
        New_York_Penn  = 11,
        Northwest  = 12,
        Appalacian  = 13,
        Pioneer  = 14,
        California  = 15
    }
}
