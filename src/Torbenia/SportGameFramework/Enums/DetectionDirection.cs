/*
 * Four detection directions; VerticalUp is 0 and therefore the default value.
 */
namespace Torbenia.SportGameFramework.Enums
{
    public enum DetectionDirection
    {
        VerticalUp,
        VerticalDown,
        HorizontalLeft,
        HorizontalRight
    }
}
