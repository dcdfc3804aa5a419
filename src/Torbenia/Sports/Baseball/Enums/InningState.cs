/*
 * Inning halves: Top is 0 and the default value, Bottom is 1.
 */
namespace Torbenia.Sports.Baseball.Enums
{
    public enum InningState
    {
        Top, 
        Bottom
    }
}
