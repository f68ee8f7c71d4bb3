// Phone stand-in of this project (stubs/PhoneHost): the phone's one main (UI) thread. It runs queued work and
// timers one at a time; its SynchronizationContext brings `await` continuations of page code back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace PhoneHost
{
    public sealed class MainThread
    {
        class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        readonly object _gate = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly List<Timer> _timers = new List<Timer>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Thread _thread;
        bool _running;
        TimeSpan _lastRun;

        // Work that threw (on a phone the app would crash).
        public event Action<Exception> Error;

        // Runs after each piece of work (the phone updates its pages there).
        public event Action AfterWork;

        public MainThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "phone main thread" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public void Post(Action work)
        {
            lock (_gate)
            {
                _queue.Enqueue(work);
                Monitor.PulseAll(_gate);
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_gate)
            {
                _timers.Add(new Timer { Due = _clock.Elapsed + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(_gate);
            }
        }

        // Runs work on the main thread and waits for its result (at most a minute: a stuck main thread
        // would hang its caller for good).
        public T Invoke<T>(Func<T> work)
        {
            if (IsCurrent)
                return work();
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!done.Task.Wait(TimeSpan.FromMinutes(1)))
                throw new TimeoutException("The phone's main thread is stuck.");
            return done.Task.GetAwaiter().GetResult();
        }

        // True when nothing is queued or running and no timer is due within `soon`;
        // `quiet` tells how long ago the last piece of work ended.
        public bool IsIdle(TimeSpan soon, out TimeSpan quiet)
        {
            lock (_gate)
            {
                var now = _clock.Elapsed;
                quiet = now - _lastRun;
                if (_running || _queue.Count > 0)
                    return false;
                foreach (var timer in _timers)
                    if (timer.Due <= now + soon)
                        return false;
                return true;
            }
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            while (true)
            {
                Action work = null;
                lock (_gate)
                {
                    while (work == null)
                    {
                        if (_queue.Count > 0)
                        {
                            work = _queue.Dequeue();
                            break;
                        }
                        Timer next = null;
                        foreach (var timer in _timers)
                            if (next == null || timer.Due < next.Due)
                                next = timer;
                        var now = _clock.Elapsed;
                        if (next != null && next.Due <= now)
                        {
                            _timers.Remove(next);
                            work = () => RunTimer(next);
                        }
                        else if (next != null)
                            Monitor.Wait(_gate, next.Due - now);
                        else
                            Monitor.Wait(_gate);
                    }
                    _running = true;
                }
                try { work(); }
                catch (Exception e) { Error?.Invoke(e); }
                try { AfterWork?.Invoke(); }
                catch (Exception e) { Error?.Invoke(e); }
                lock (_gate)
                {
                    _running = false;
                    _lastRun = _clock.Elapsed;
                }
            }
        }

        void RunTimer(Timer timer)
        {
            if (!timer.Callback())
                return;
            lock (_gate)
            {
                timer.Due = _clock.Elapsed + timer.Interval;
                _timers.Add(timer);
            }
        }

        class Context : SynchronizationContext
        {
            readonly MainThread _main;

            public Context(MainThread main) => _main = main;

            public override void Post(SendOrPostCallback d, object state) => _main.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _main.Invoke(() => { d(state); return 0; });

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
