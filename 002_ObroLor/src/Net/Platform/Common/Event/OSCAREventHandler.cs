/*
 * Sends events pushed into a Reactive subject to a target's ProcessEvent, moving the call onto the
 * target's UI thread when needed. The constructor records itself as the static TheApplication,
 * stores the target, and subscribes to ApplicationSubject, so each OnNext goes through
 * OnApplicationEvent to ProcessObservableEventHandler. Subscriptions are gathered in a list and
 * disposed together by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace ObroLor.Net.Platform.Common.Event
{
    public class OSCAREventHandler : ISubscribable, IDisposable
    {
        protected delegate void ObservableEventHandler(IObservableEvent evt);
        public System.Reactive.Subjects.Subject<IObservableEvent> ApplicationSubject = new System.Reactive.Subjects.Subject<IObservableEvent>();
        protected List<IDisposable> _applicationSubscriptions = new List<IDisposable>();
        public IWelvoNexEventField TheApplicationTarget { get; set; }
        public static OSCAREventHandler TheApplication { get; private set; }

        public OSCAREventHandler(IWelvoNexEventField eventField)
        {
            // Each new instance replaces this static reference, so TheApplication points to the
            // most recently constructed handler.
            TheApplication = this;
            TheApplicationTarget = eventField;

            AddSubscription(
                ApplicationSubject.Subscribe(
                    evt => OnApplicationEvent(evt)));
        }

        private void OnApplicationEvent(IObservableEvent evt)
        {
            ProcessObservableEventHandler(evt);
        }

        private void ProcessObservableEventHandler(IObservableEvent evt)
        {
            // Off the target's thread, the method calls itself again through Control.Invoke, which
            // blocks until the UI thread runs it; the cast requires the target to be a Control.
            if (TheApplicationTarget.InvokeRequired)
            {
                var d = new ObservableEventHandler(ProcessObservableEventHandler);
                ((Control)TheApplicationTarget).Invoke(d, new object[] { evt });
            }
            else
            {
                TheApplicationTarget.ProcessEvent(evt);
            }
        }
        public void AddSubscription(IDisposable subscription)
        {
            _applicationSubscriptions.Add(subscription);
        }

        #region IDisposable Members
        private bool _disposed;
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return early, so the subscriptions are disposed at most once.
            if (_disposed)
                return;

            if (disposing)
            {
                _applicationSubscriptions.ForEach(s => s.Dispose());
            }
            _disposed = true;
        }
        #endregion
    }
}
