// Stand-in for the Android main (UI) thread: one thread running posted work in order, with its own synchronization context.
using System;
using System.Threading;
using System.Threading.Channels;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class MainThread : SynchronizationContext
    {
        private readonly Channel<(Action Work, bool Look)> queue = Channel.CreateUnbounded<(Action, bool)>();
        private readonly Thread thread;
        private int pending;
        private long posted;
        private long lastWork = Environment.TickCount64;

        public MainThread(Action<Exception> crashed)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                while (queue.Reader.WaitToReadAsync().AsTask().Result)
                    while (queue.Reader.TryRead(out var item))
                    {
                        try { item.Work(); }
                        catch (Exception e) { crashed(e); }
                        if (!item.Look) lastWork = Environment.TickCount64;
                        Interlocked.Decrement(ref pending);
                    }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>The main thread of the app running now.</summary>
        public static new MainThread Current { get; set; }

        /// <summary>When the last piece of work finished (Environment.TickCount64).</summary>
        public long LastWork => Interlocked.Read(ref lastWork);

        /// <summary>How many pieces of work the app has posted so far.</summary>
        public long Posted => Interlocked.Read(ref posted);

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>Nothing queued or running, and no work but the screen's looks ran for the given time.</summary>
        public bool Quiet(int milliseconds) => Volatile.Read(ref pending) == 0 && Environment.TickCount64 - LastWork >= milliseconds;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref posted);
            Enqueue(() => d(state), false);
        }

        private bool Enqueue(Action work, bool look)
        {
            Interlocked.Increment(ref pending);
            if (queue.Writer.TryWrite((work, look))) return true;
            Interlocked.Decrement(ref pending);
            return false;
        }

        public override void Send(SendOrPostCallback d, object state) => Run(() => d(state), Timeout.Infinite);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the function on the main thread and waits for it; false when it did not finish in time. A look (the screen reading
        /// the app) doesn't count as the app's work.</summary>
        public bool Run(Action action, int timeout, bool look = false)
        {
            if (IsCurrent) { action(); return true; }
            Exception failed = null;
            var done = new ManualResetEventSlim();
            if (!Enqueue(() => { try { action(); } catch (Exception e) { failed = e; } finally { done.Set(); } }, look) || !done.Wait(timeout)) return false;
            if (failed != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(failed);
            return true;
        }

        public void Stop() => queue.Writer.TryComplete();
    }
}
