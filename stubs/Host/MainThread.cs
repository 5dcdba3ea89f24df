// Stand-in for the platform's main thread and its loop: the thread that called Platform.Init
// runs the app, and what other threads hand to it waits in a queue until the loop runs it there,
// one at a time.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Host
{
    public class MainThread : SynchronizationContext
    {
        readonly Thread thread = Thread.CurrentThread;
        readonly BlockingCollection<(SendOrPostCallback work, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        /// <summary>
        /// The main thread's loop: runs the queued work until done holds, or until the time is up.
        /// Says whether done held.
        /// </summary>
        public bool RunUntil(Func<bool> done, TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (!done())
            {
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !queue.TryTake(out var next, left))
                    return false;
                next.work(next.state);
            }
            return true;
        }
    }
}
