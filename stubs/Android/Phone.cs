// Stand-in for the phone itself: one main (UI) thread with its message loop and timers, the screen
// (which page shows, alerts and action sheets printed and answered), and the inputs that whoever
// drives the phone gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Headless
{
    public static class Phone
    {
        static MainLoop _loop;

        /// <summary>Where the app's stored properties and the device's files are kept.</summary>
        public static string DataFolder { get; set; } = Path.Combine(Path.GetTempPath(), "lorvitix-phone");

        /// <summary>Exceptions that reached the main loop unhandled (a crash on a real phone).</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        public static bool IsMainThread => _loop != null && _loop.IsLoopThread;

        /// <summary>Starts the main loop and the activity on it, as the launcher does.</summary>
        public static void Start<TActivity>() where TActivity : Android.App.Activity, new()
        {
            Stop();
            Directory.CreateDirectory(DataFolder);
            _visible = new List<Page>();
            _loop = new MainLoop();
            Run(() => new TActivity().Create(new Android.OS.Bundle()));
        }

        public static void Stop()
        {
            _loop?.Stop();
            _loop = null;
        }

        internal static void Post(Action action) => _loop.Post(action);

        internal static void StartTimer(TimeSpan interval, Func<bool> callback) => _loop.StartTimer(interval, callback);

        /// <summary>Lets this much time pass for the phone's timers at once, as when it lies idle.</summary>
        public static void Advance(TimeSpan time) => _loop.Advance(time);

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public static void Run(Action action) => Run(() => { action(); return true; });

        public static T Run<T>(Func<T> function)
        {
            if (IsMainThread)
                return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            _loop.Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until the condition, read on the main thread, holds.</summary>
        public static bool WaitUntil(Func<bool> condition, double seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                if (Run(condition))
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Waits until the main thread has nothing left to run and no command is still working.</summary>
        public static void WaitIdle(double seconds = 20) => WaitUntil(() => _loop.IsIdle, seconds);

        /// <summary>Sends the page's appearing and disappearing as pages are shown and hidden, and lets them show alerts.</summary>
        internal static void UpdateScreen()
        {
            var root = Application.Current?.MainPage;
            if (root == null)
                return;
            var modal = root.Navigation.ModalStack.LastOrDefault();
            var visible = Visible(modal ?? root).ToList();
            foreach (var page in _visible.Where(p => !visible.Contains(p)).Reverse().ToList())
                page.SendDisappearing();
            foreach (var page in visible)
            {
                page.IsPlatformEnabled = true;
                if (!_visible.Contains(page) && !(page is NavigationPage) && !(page is FlyoutPage))
                    Driver.Show($"[page] {Describe(page)}");
                page.SendAppearing();
            }
            _visible = visible;
        }

        static List<Page> _visible = new List<Page>();

        /// <summary>The pages on the screen, from the root to the one the user sees.</summary>
        public static Page[] Pages => Run(() => _visible.ToArray());

        /// <summary>The page the user sees: the top page of the navigation stack on screen.</summary>
        public static Page CurrentPage => Run(() => _visible.LastOrDefault(p => !(p is NavigationPage) && !(p is FlyoutPage)));

        static IEnumerable<Page> Visible(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            var children = page is NavigationPage navigation ? new[] { navigation.CurrentPage }
                : page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }
                : Array.Empty<Page>();
            foreach (var child in children.SelectMany(Visible))
                yield return child;
        }

        static string Describe(Page page)
        {
            string name = null;
            try
            {
                name = page.BindingContext?.GetType().GetProperty("PageName")?.GetValue(page.BindingContext) as string;
            }
            catch (System.Reflection.TargetInvocationException)
            {
                // A page without a name of its own shows none.
            }
            return string.IsNullOrWhiteSpace(name) ? page.GetType().Name : $"{page.GetType().Name}: {name}";
        }

        internal static void Alert(AlertArguments alert)
        {
            Driver.Answers.TryDequeue(out var answer);
            var accepted = answer != null && answer == alert.Accept;
            Driver.Show($"[alert] {alert.Title} | {alert.Message} [{alert.Accept}/{alert.Cancel}] -> {(accepted ? alert.Accept : alert.Cancel)}");
            alert.SetResult(accepted);
        }

        internal static void ActionSheet(ActionSheetArguments sheet)
        {
            Driver.Answers.TryDequeue(out var answer);
            var choice = sheet.Buttons.Contains(answer) || answer == sheet.Destruction ? answer : sheet.Cancel;
            Driver.Show($"[action sheet] {sheet.Title} [{string.Join("/", sheet.Buttons)}] -> {choice}");
            sheet.SetResult(choice);
        }

        internal static void Crash(Exception ex)
        {
            lock (Crashes)
                Crashes.Add(ex);
            Driver.Show($"[crash] {ex}");
        }
    }

    /// <summary>
    /// The main thread: runs posted work and due timers one at a time, and is the synchronization
    /// context of that thread, so awaits return to it as on the phone's UI thread.
    /// </summary>
    sealed class MainLoop : SynchronizationContext
    {
        readonly object _lock = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> _timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        readonly Thread _thread;
        int _operations;
        bool _running = true;

        public MainLoop()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsLoopThread => Thread.CurrentThread == _thread;

        public bool IsIdle
        {
            get
            {
                lock (_lock)
                    return _queue.Count == 0 && _operations == 0;
            }
        }

        public void Post(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                Monitor.Pulse(_lock);
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_lock)
            {
                _timers.Add((DateTime.UtcNow + interval, interval, callback));
                Monitor.Pulse(_lock);
            }
        }

        public void Advance(TimeSpan time)
        {
            lock (_lock)
            {
                for (var i = 0; i < _timers.Count; i++)
                    _timers[i] = (_timers[i].Due - time, _timers[i].Interval, _timers[i].Callback);
                Monitor.Pulse(_lock);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _running = false;
                Monitor.Pulse(_lock);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsLoopThread)
                d(state);
            else
                Phone.Run(() => d(state));
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next = null;
                lock (_lock)
                {
                    while (_running && next == null)
                    {
                        if (_queue.Count > 0)
                        {
                            next = _queue.Dequeue();
                            break;
                        }
                        var now = DateTime.UtcNow;
                        var due = _timers.OrderBy(t => t.Due).FirstOrDefault();
                        if (due.Callback != null && due.Due <= now)
                        {
                            _timers.Remove(due);
                            next = () =>
                            {
                                if (due.Callback())
                                    StartTimer(due.Interval, due.Callback);
                            };
                            break;
                        }
                        Monitor.Wait(_lock, due.Callback != null ? due.Due - now : TimeSpan.FromMilliseconds(-1));
                    }
                    if (!_running)
                        return;
                }
                try
                {
                    next();
                    Phone.UpdateScreen();
                }
                catch (Exception ex)
                {
                    Phone.Crash(ex);
                }
            }
        }
    }
}
