using System;

namespace ObroLor.Net.Platform.Common.Event
{
    /// <summary>
    /// Implementations tie the lifetime of each added subscription to their own; disposing the
    /// aggregate also disposes every tracked subscription.
    /// </summary>
    public interface ISubscribable : IDisposable
    {
        /// <summary>
        /// Adds a subscription to this aggregate.  The subscription will
        /// be disposed when the containing object is disposed.
        /// </summary>
        /// <param name="subscription">Subscription object to track</param>
        void AddSubscription(IDisposable subscription);
    }
}
