/*
 * Baseball bases with implicit values Home 0, First 1, Second 2, Third 3.
 */
namespace Torbenia.Sports.Baseball.Enums
{
    public enum Base
    {
        Home, First, Second, Third
    }
}
