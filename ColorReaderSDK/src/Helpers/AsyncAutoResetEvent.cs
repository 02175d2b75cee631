/*
 * Async counterpart of an auto-reset event: each Set releases exactly one waiter, or is remembered
 * if nobody is waiting. Waiters are TaskCompletionSource objects queued in a linked list, and that
 * list also serves as the lock for the queue and the signaled flag. WaitAsync either consumes a
 * stored signal or queues itself and races its task against a timeout delay. Set completes the
 * oldest queued waiter outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace ColorReaderSDK.Helpers
{
    class AsyncAutoResetEvent
    {
        readonly LinkedList<TaskCompletionSource<bool>> waiters = new LinkedList<TaskCompletionSource<bool>>();

        /// <summary>
        /// Set only stores a signal when no waiter is queued, and the next WaitAsync clears it, so
        /// at most one signal is ever held.
        /// </summary>
        bool isSignaled;

        public AsyncAutoResetEvent(bool signaled)
        {
            this.isSignaled = signaled;
        }

        public Task<bool> WaitAsync(TimeSpan timeout)
        {
            return this.WaitAsync(timeout, CancellationToken.None);
        }

        public async Task<bool> WaitAsync(TimeSpan timeout, CancellationToken cancellationToken)
        {
            LinkedList<TaskCompletionSource<bool>> obj = this.waiters;
            bool obitem = false;
            TaskCompletionSource<bool> tcs;
            try
            {
                // Entering with a ref flag lets the finally block exit the monitor only if it was
                // actually acquired.
                Monitor.Enter(obj, ref obitem);
                if (this.isSignaled)
                {
                    this.isSignaled = false;
                    return true;
                }
                else if (timeout == TimeSpan.Zero)
                {
                    // With a zero timeout the caller only polls; the flag is false on this path,
                    // so the result is false and nothing is queued.
                    return this.isSignaled;
                }
                tcs = new TaskCompletionSource<bool>();
                this.waiters.AddLast(tcs);
            }
            finally
            {
                if (obitem)
                    Monitor.Exit(obj);
            }
            // Cancellation ends the Delay task, so WhenAny completes and a cancelled wait returns
            // false instead of throwing; Timeout.InfiniteTimeSpan leaves only Set or cancellation
            // to end the wait.
            if (await Task.WhenAny(new Task[] { tcs.Task, Task.Delay(timeout, cancellationToken) }) == tcs.Task)
            {
                return true;
            }
            obj = this.waiters;
            obitem = false;
            bool result;
            try
            {
                Monitor.Enter(obj, ref obitem);
                // The timed-out waiter is dropped, so a later Set releases a live waiter instead;
                // if a Set already took it off the list, that signal is its own and it returns true.
                result = !this.waiters.Remove(tcs);
            }
            finally
            {
                if (obitem)
                    Monitor.Exit(obj);
            }
            return result;
        }

        public void Set()
        {
            TaskCompletionSource<bool> toRelease = null;

            lock (this.waiters)
            {
                if (this.waiters.Count > 0)
                {
                    // Signal the first task in the waiters list.
                    toRelease = this.waiters.First.Value;
                    this.waiters.RemoveFirst();
                }
                else if (!this.isSignaled)
                {
                    // No tasks are pending
                    this.isSignaled = true;
                }
            }

            // SetResult runs after the lock is released, so continuations of the released waiter
            // do not run while the lock is held.
            if (toRelease != null)
                toRelease.SetResult(true);
        }
    }
}
