/// <summary>
/// Left from the older item screen; only its state names are still used.
/// </summary>
public class ItemContainer
{
    public enum ItemState
    {
        Default
    }
}
