// Stand-in for the Android main looper: one UI thread with a queue (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace AndroidStubs
{
    /// <summary>
    /// The UI thread: runs queued work one item at a time and is the SynchronizationContext of that thread,
    /// so `async void` handlers resume on it and are counted until they finish.
    /// </summary>
    internal sealed class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Action<Exception> crash;
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly MeterListener http = new MeterListener();
        Thread thread;
        int operations;
        int busy;
        long activeRequests;
        long lastActivity;

        /// <summary>Thread-pool threads already working before the app started (a test runner's own).</summary>
        readonly int poolBaseline = PoolThreadsWorking();

        public UiLoop(Action<Exception> crash)
        {
            this.crash = crash;
        }

        public void Start()
        {
            // The app's own HTTP calls (HttpClient, RestSharp, HttpWebRequest) count as work in progress.
            http.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                {
                    listener.EnableMeasurementEvents(instrument);
                }
            };
            http.SetMeasurementEventCallback<long>((instrument, delta, tags, state) =>
            {
                Interlocked.Add(ref activeRequests, delta);
                Touch();
            });
            http.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == thread;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref busy, 1);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    crash(e);
                }
                finally
                {
                    Interlocked.Exchange(ref busy, 0);
                    Touch();
                }
            }
        }

        void Touch() => Interlocked.Exchange(ref lastActivity, clock.ElapsedMilliseconds);

        public void Enqueue(Action action)
        {
            Touch();
            if (!queue.IsAddingCompleted)
            {
                // Work posted after Stop is dropped silently, whereas Android's Handler.post
                // returns false once the looper quits.
                try { queue.Add(action); } catch (InvalidOperationException) { }
            }
        }

        /// <summary>Runs the action on the UI thread and returns when it is done (at once when already on it).</summary>
        public void Invoke(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }
            using var done = new ManualResetEventSlim();
            ExceptionDispatchInfo error = null;
            Enqueue(() =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
            Touch();
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            Touch();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Thread-pool threads running work now (the app's Task.Run work), less the caller's own.</summary>
        static int PoolThreadsWorking()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int available, out _);
            return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        bool Working() =>
            queue.Count > 0 || Volatile.Read(ref busy) != 0 || Volatile.Read(ref operations) > 0
            || Interlocked.Read(ref activeRequests) > 0 || ThreadPool.PendingWorkItemCount > 0 || PoolThreadsWorking() > poolBaseline;

        /// <summary>
        /// Waits until nothing is queued or running on the UI thread, no async-void operation, HTTP request or
        /// thread-pool work is queued or open, and all was quiet for quietMs; false after timeoutMs.
        /// </summary>
        public bool WaitIdle(int quietMs = 200, int timeoutMs = 20000)
        {
            var deadline = clock.ElapsedMilliseconds + timeoutMs;
            while (true)
            {
                if (Working())
                {
                    Touch();
                }
                else if (clock.ElapsedMilliseconds - Interlocked.Read(ref lastActivity) >= quietMs)
                {
                    return true;
                }
                if (clock.ElapsedMilliseconds > deadline)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
        }

        public void Stop()
        {
            queue.CompleteAdding();
            if (!IsUiThread)
            {
                thread?.Join(5000);
            }
            http.Dispose();
        }
    }
}
