namespace EventSystem
{
    /// <summary>
    /// The form of every event handler: the event and the object that sent it.
    /// </summary>
    public delegate void EventHandler(GameEvent gameEvent, object sender);
}
