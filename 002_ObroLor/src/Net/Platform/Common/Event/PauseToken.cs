/*
 * Lets a controller pause and resume asynchronous work. PauseTokenSource holds a
 * TaskCompletionSource while paused and null while running, and PauseToken gives waiters a view of
 * that state. Pause installs a source atomically only when none exists, so repeated calls share
 * one pending task; Resume swaps the source out and completes it, which releases every awaiter.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ObroLor.Net.Platform.Common.Event
{
    public class PauseTokenSource
    {
        internal static readonly Task s_completedTask = Task.FromResult(true);
        private volatile TaskCompletionSource<bool> m_paused;

        public void Pause()
        {
            Interlocked.CompareExchange(ref m_paused, new TaskCompletionSource<bool>(), null);
        }

        public void Resume()
        {
            while (true)
            {
                var tcs = m_paused;
                if (tcs == null)
                    return; 
                // If another thread changed the field between the read and the swap, the loop
                // retries, so only one caller completes a given task.
                if (Interlocked.CompareExchange(ref m_paused, null, tcs) == tcs)
                {
                    tcs.SetResult(true);
                    break;
                }
            }
        }

        public bool IsPaused
        {
            get { return m_paused != null; }
        }
        public PauseToken Token { get { return new PauseToken(this); } }

        internal Task WaitWhilePausedAsync()
        {
            var cur = m_paused;
            return cur != null ? cur.Task : s_completedTask;
        }
    }

    public struct PauseToken
    {
        private readonly PauseTokenSource m_source;
        internal PauseToken(PauseTokenSource source) { m_source = source; }

        public bool IsPaused { get { return m_source != null && m_source.IsPaused; } }
        public Task WaitWhilePausedAsync()
        {
            return IsPaused ?
                m_source.WaitWhilePausedAsync() :
                PauseTokenSource.s_completedTask;
        }
    }
}
