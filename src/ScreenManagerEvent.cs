/// <summary>
/// Pair of a sender object and an event name, set once in the constructor and read back through
/// properties.
/// </summary>
public class ScreenManagerEvent
{
    private readonly string eventName;
    private readonly object sender;

    public ScreenManagerEvent(object sender, string eventName)
    {
        this.sender = sender;
        this.eventName = eventName;
    }

    public object Sender
    {
        get
        {
            return sender;
        }
    }

    public string EventName
    {
        get
        {
            return eventName;
        }
    }
}
