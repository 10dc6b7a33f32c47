// Stands in for Android.OS.Looper: the UI thread's message queue. Handler.Post/PostDelayed, Activity.RunOnUiThread
// and the looper's SynchronizationContext (so that `await` comes back to the UI thread) put work on it.
// The UI thread is the thread that last called Host.Launch or one of Host's Run methods; work runs only while that
// thread runs the loop (Host.RunUntilIdle, RunFor, RunUntil). Delays are real time: a message posted with a delay
// of d ms runs in the first loop run at or after d ms from its posting.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        private static readonly object Gate = new object();
        private static readonly List<(long Due, long Order, Action Work)> Queue = new List<(long, long, Action)>();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly SynchronizationContext Context = new LooperSynchronizationContext();
        private static long Order;
        private static Thread UiThread;

        private Looper() { }

        internal static bool IsUiThread => Thread.CurrentThread == UiThread;

        internal static void Post(Action work, long delayMillis)
        {
            lock (Gate)
            {
                long due = Clock.ElapsedMilliseconds + Math.Max(0, delayMillis);
                int index = Queue.FindIndex(m => m.Due > due);
                Queue.Insert(index < 0 ? Queue.Count : index, (due, Order++, work));
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>Makes the calling thread the UI thread, with the looper's SynchronizationContext.</summary>
        internal static void BindToCurrentThread()
        {
            UiThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        internal static void Clear()
        {
            lock (Gate) Queue.Clear();
        }

        /// <summary>Runs every message that is due, including those they post, until none is due.</summary>
        internal static void RunUntilIdle()
        {
            BindToCurrentThread();
            Action work;
            while ((work = Take(0)) != null) work();
        }

        /// <summary>Runs messages as they come due until the condition holds or the time is up; true if it holds.</summary>
        internal static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            BindToCurrentThread();
            long deadline = Clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            while (!condition())
            {
                Action work = Take(deadline);
                if (work == null) return condition();
                work();
            }
            return true;
        }

        /// <summary>The first due message, waiting for one until the deadline (ms on the clock; 0: no wait).</summary>
        private static Action Take(long deadline)
        {
            lock (Gate)
            {
                while (true)
                {
                    long now = Clock.ElapsedMilliseconds;
                    if (Queue.Count > 0 && Queue[0].Due <= now)
                    {
                        Action work = Queue[0].Work;
                        Queue.RemoveAt(0);
                        return work;
                    }
                    if (now >= deadline) return null;
                    long until = Queue.Count > 0 ? Math.Min(Queue[0].Due, deadline) : deadline;
                    Monitor.Wait(Gate, (int)Math.Min(until - now, int.MaxValue));
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Looper.Post(() => d(state), 0);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Looper.Post(() => { try { d(state); } finally { done.Set(); } }, 0);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
