namespace EventSystem
{
    /// <summary>
    /// An event with its type name and the object that sends it.
    /// </summary>
    public interface IEvent
    {
        string Type { get; }

        object Sender { get; }
    }
}
