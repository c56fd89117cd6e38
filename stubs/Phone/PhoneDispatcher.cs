// Stands in for the phone's UI thread: one thread with a queue that runs all UI work, timers and async continuations.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Garsania.Phone
{
    public sealed class PhoneDispatcher
    {
        readonly object _gate = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly HashSet<Timer> _timers = new HashSet<Timer>();
        readonly List<Exception> _errors = new List<Exception>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Thread _thread;
        bool _busy;
        int _outside;
        long _lastActivity;

        public PhoneDispatcher()
        {
            Context = new PhoneSynchronizationContext(this);
            _thread = new Thread(Loop) { IsBackground = true, Name = "phone UI thread" };
            _thread.Start();
        }

        // The SynchronizationContext installed on the UI thread: awaits there come back there.
        public SynchronizationContext Context { get; }

        public Thread Thread => _thread;

        public bool IsOnDispatcher => Thread.CurrentThread == _thread;

        // Runs on the UI thread each time its queue runs empty (the pages' appearing and platform state are kept there).
        public event Action Idle;

        // Exceptions the app let escape on the UI thread (a real phone would crash): kept and printed.
        public IReadOnlyList<Exception> Errors
        {
            get
            {
                lock (_gate)
                {
                    return _errors.ToArray();
                }
            }
        }

        public void Post(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            lock (_gate)
            {
                _queue.Enqueue(action);
                _lastActivity = _clock.ElapsedMilliseconds;
                Monitor.PulseAll(_gate);
            }
        }

        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        // Runs the function on the UI thread and waits for it; exceptions come back to the caller.
        public T Invoke<T>(Func<T> function)
        {
            if (IsOnDispatcher)
            {
                return function();
            }
            T result = default(T);
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim(false))
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            failure?.Throw();
            return result;
        }

        // Work off the UI thread whose result comes back to it (a network request): the UI thread does not
        // count as idle while any is under way.
        public void BeginOutsideWork()
        {
            lock (_gate)
            {
                _outside++;
                _lastActivity = _clock.ElapsedMilliseconds;
            }
        }

        public void EndOutsideWork()
        {
            lock (_gate)
            {
                _outside = Math.Max(0, _outside - 1);
                _lastActivity = _clock.ElapsedMilliseconds;
            }
        }

        // Calls the callback on the UI thread after each interval for as long as it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (interval < TimeSpan.Zero)
            {
                interval = TimeSpan.Zero;
            }
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (_gate)
                {
                    _timers.Remove(timer);
                }
                timer.Dispose();
                Post(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                });
            }, null, Timeout.Infinite, Timeout.Infinite);
            lock (_gate)
            {
                _timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        // Waits (off the UI thread) until the queue is empty, no network request is under way, and it has
        // stayed so for settleMilliseconds (short Task.Delay continuations land); gives up after maxMilliseconds.
        public bool WaitIdle(int settleMilliseconds = 300, int maxMilliseconds = 15000)
        {
            if (IsOnDispatcher)
            {
                return false;
            }
            long start = _clock.ElapsedMilliseconds;
            while (true)
            {
                long now = _clock.ElapsedMilliseconds;
                lock (_gate)
                {
                    if (_queue.Count == 0 && !_busy && _outside == 0 && now - _lastActivity >= settleMilliseconds)
                    {
                        return true;
                    }
                }
                if (now - start >= maxMilliseconds)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
        }

        internal void Report(Exception e)
        {
            lock (_gate)
            {
                _errors.Add(e);
            }
            Console.Error.WriteLine("[app error on the UI thread] " + e);
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            while (true)
            {
                Action next;
                lock (_gate)
                {
                    while (_queue.Count == 0)
                    {
                        Monitor.Wait(_gate);
                    }
                    next = _queue.Dequeue();
                    _busy = true;
                }
                Run(next);
                bool empty;
                lock (_gate)
                {
                    empty = _queue.Count == 0;
                }
                if (empty && Idle != null)
                {
                    Run(() => Idle?.Invoke());
                }
                lock (_gate)
                {
                    _busy = false;
                    _lastActivity = _clock.ElapsedMilliseconds;
                }
            }
        }

        void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (SynchronizationContext.Current != Context)
            {
                SynchronizationContext.SetSynchronizationContext(Context);
            }
        }

        sealed class PhoneSynchronizationContext : SynchronizationContext
        {
            readonly PhoneDispatcher _dispatcher;

            public PhoneSynchronizationContext(PhoneDispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _dispatcher.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _dispatcher.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
