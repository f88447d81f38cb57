using System.ComponentModel;

namespace ObroLor.Net.Platform.Common.Event
{
    /// <summary>
    /// Defines a visual object as an event receiver.
    /// </summary>
    public interface IWelvoNexEventField : ISynchronizeInvoke
    {
        /// <summary>
        /// Process event messages.
        /// </summary>
        /// <param name="evt">An event message.</param>
        void ProcessEvent(IObservableEvent evt);
    }
}
