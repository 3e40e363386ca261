// Part of the phone stand-in: the app's one main thread, a message loop that Device.BeginInvokeOnMainThread,
// timers and async continuations run on.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace PhoneStandIn
{
    sealed class MainThread : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int running;
        long lastActivity = Stopwatch.GetTimestamp();
        int outside;

        public MainThread(Action<Exception> crashed)
        {
            Crashed = crashed;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public Action<Exception> Crashed { get; }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// Returns this same instance, where the base SynchronizationContext returns a new one, so
        /// every copy posts to the one main thread.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        /// <summary>
        /// The base Send runs the callback at once on the calling thread; this one runs it on the
        /// main thread and blocks until it finishes.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return true; });

        public void Enqueue(Action action)
        {
            Touch();
            try { queue.Add(action); }
            catch (InvalidOperationException) { } // the phone is off
        }

        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
                return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>Counts work under way off the main thread (HTTP requests, network probes).</summary>
        public void BeginOutside() { Interlocked.Increment(ref outside); Touch(); }

        public void EndOutside() { Interlocked.Decrement(ref outside); Touch(); }

        public bool IdleFor(TimeSpan quiet) =>
            queue.Count == 0 && Volatile.Read(ref running) == 0 && Volatile.Read(ref outside) <= 0
            && Stopwatch.GetElapsedTime(Interlocked.Read(ref lastActivity)) >= quiet;

        void Touch() => Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                Volatile.Write(ref running, 1);
                try { action(); }
                catch (Exception e) { Crashed(e); }
                finally
                {
                    Touch();
                    Volatile.Write(ref running, 0);
                }
            }
        }

        public void Dispose() => queue.CompleteAdding();
    }
}
