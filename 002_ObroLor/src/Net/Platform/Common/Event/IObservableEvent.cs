namespace ObroLor.Net.Platform.Common.Event
{
    /// <summary>
    /// Marks an event message that OSCAREventHandler publishes to its targets.
    /// </summary>
    public interface IObservableEvent
    {
    }
}
