using System;
using System.Threading.Tasks;

namespace ObroLor.Net.Schedule
{
    // 특정 이벤트에서 여러번 넘어오는 데이터 중 하나만 잡아서 사용
    // ex) 마우스 클릭하는 동안 마우스 객체가 여러번 넘어오는 대신 한번만 catch 할수 있음
    public class EventAwaiter<TEventArgs>
    {
        private readonly Action<EventHandler<TEventArgs>> _unsubscribe;
        /// <summary>
        /// The task completes at most once; later events reach TrySetResult, which does nothing
        /// after the first.
        /// </summary>
        private readonly TaskCompletionSource<TEventArgs> _eventArrived = new TaskCompletionSource<TEventArgs>();

        public EventAwaiter(Action<EventHandler<TEventArgs>> subscribe, Action<EventHandler<TEventArgs>> unsubscribe)
        {
            // The handler can fire as soon as it is subscribed, before _unsubscribe is assigned; a
            // synchronous event raised inside subscribe would then call a null delegate.
            subscribe(Subscription);
            _unsubscribe = unsubscribe;
        }

        public Task<TEventArgs> Task
        {
            get { return _eventArrived.Task; }
        }

        private EventHandler<TEventArgs> Subscription
        {
            get
            {
                // Each read of this property builds a new delegate, so the one given to
                // unsubscribe is not the one that was subscribed; removal by equality may then not
                // detach the handler.
                return (s, e) =>
                {
                    _eventArrived.TrySetResult(e);
                    _unsubscribe(Subscription);
                };
            }
        }
    }
}
