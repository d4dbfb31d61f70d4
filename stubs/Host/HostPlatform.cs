// Stand-in for the Android platform (Xamarin.Forms platform services): one main (UI) thread with its
// SynchronizationContext and timers, Device.PlatformServices/Device.Info, system resources, page "renderers"
// (platform-enabled pages, Appearing/Disappearing of the visible page) and the alert/action-sheet dialogs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LabelPrinter.Host
{
    public static class HostPlatform
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<(long Due, long Seq, Action Act)> timers = new List<(long, long, Action)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly List<string> openedUris = new List<string>();
        static readonly List<object> dialogs = new List<object>();
        static readonly List<Exception> errors = new List<Exception>();
        static Thread mainThread;
        static bool executing, popupOpen;
        static int asyncOps;
        static long seq, lastWork;
        static Page shownRoot, shownLeaf;

        // URIs passed to Device.OpenUri, in order.
        public static IReadOnlyList<string> OpenedUris { get { lock (gate) return openedUris.ToList(); } }
        // Popup pages drawn above the modal stack (set by the popup stand-in), bottom first; null = none.
        public static Func<IReadOnlyList<Page>> PopupStack { get; set; }
        // Unhandled exceptions of main-thread work; when null they are rethrown by the next Run.
        public static Action<Exception> OnError { get; set; }
        // Set when the app asks to quit (Application.Quit / QuitApplication).
        public static bool QuitRequested { get; private set; }

        public static void Init()
        {
            lock (gate)
            {
                if (mainThread != null) return;
                mainThread = new Thread(Loop) { IsBackground = true, Name = "Main (UI) thread" };
                mainThread.Start();
            }
            Device.PlatformServices = new Services();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Device.SetFlags(new string[0]);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(gate, "Xamarin.SendAlert", (p, a) => AddDialog(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(gate, "Xamarin.ShowActionSheet", (p, a) => AddDialog(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(gate, "Xamarin.SendPrompt", (p, a) => AddDialog(a));
        }

        public static void Run(Action action) => Run<object>(() => { action(); return Task.FromResult<object>(null); });
        public static void Run(Func<Task> action) => Run<object>(async () => { await action(); return null; });

        // Runs `action` on the main thread; waits for its task and for the main queue to go idle.
        public static T Run<T>(Func<Task<T>> action)
        {
            Task<T> task = null;
            Invoke(() => task = action());
            if (!((IAsyncResult)task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("HostPlatform.Run: the task did not finish within 60 s (an unanswered dialog?)");
            WaitIdle();
            lock (gate)
                if (errors.Count > 0) { var e = errors[0]; errors.Clear(); ExceptionDispatchInfo.Capture(e).Throw(); }
            return task.GetAwaiter().GetResult();
        }

        // Idle: no queued work, no timer due within 50 ms, no async-void work running (unless a dialog or popup waits or the
        // main thread was quiet for 3 s). Then shows the top page (platform-enabled, Appearing) and waits again.
        public static bool WaitIdle(int timeoutMs = 10000)
        {
            var end = clock.ElapsedMilliseconds + timeoutMs;
            while (true)
            {
                lock (gate)
                    while (!IsIdle())
                    {
                        var left = end - clock.ElapsedMilliseconds;
                        if (left <= 0) return false;
                        Monitor.Wait(gate, (int)Math.Min(left, 20));
                    }
                var changed = false;
                Invoke(() => changed = SyncPages());
                if (!changed) return true;
            }
        }

        // The page shown on top: last popup, else last modal page, else the application's MainPage.
        public static Page TopPage
        {
            get
            {
                var popups = PopupStack?.Invoke();
                return popups != null && popups.Count > 0 ? popups[popups.Count - 1] : PageUnderPopups;
            }
        }

        static Page PageUnderPopups
        {
            get
            {
                var app = Application.Current;
                var modals = app?.NavigationProxy?.ModalStack;
                return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : app?.MainPage;
            }
        }

        // The visible content page: TopPage with NavigationPage/TabbedPage/FlyoutPage unwrapped.
        public static Page CurrentPage => Leaf(TopPage);

        static Page Leaf(Page page)
        {
            while (true)
            {
                var next = page is FlyoutPage f ? f.Detail : page is MasterDetailPage m ? m.Detail : (page as IPageContainer<Page>)?.CurrentPage;
                if (next == null) return page;
                page = next;
            }
        }

        // The oldest unanswered DisplayAlert / DisplayActionSheet / DisplayPromptAsync (AlertArguments, ActionSheetArguments
        // or PromptArguments), or null.
        public static object PendingDialog
        {
            get
            {
                lock (gate)
                {
                    dialogs.RemoveAll(d => ((Task)(d as AlertArguments)?.Result.Task ?? (Task)(d as ActionSheetArguments)?.Result.Task
                        ?? ((PromptArguments)d).Result.Task).IsCompleted);
                    return dialogs.FirstOrDefault();
                }
            }
        }

        // The buttons of the pending dialog, in screen order.
        public static IReadOnlyList<string> DialogChoices()
        {
            switch (PendingDialog)
            {
                case AlertArguments a: return new[] { a.Accept, a.Cancel }.Where(s => s != null).ToList();
                case ActionSheetArguments s: return new[] { s.Destruction }.Concat(s.Buttons ?? new string[0]).Concat(new[] { s.Cancel }).Where(b => b != null).ToList();
                case PromptArguments p: return new[] { p.Accept, p.Cancel };
                default: return new string[0];
            }
        }

        // Presses button `index` (of DialogChoices) of the pending dialog; `text` is the typed text of a prompt.
        public static void AnswerDialog(int index, string text = null)
        {
            var dialog = PendingDialog;
            var choice = DialogChoices()[index];
            Invoke(() =>
            {
                if (dialog is AlertArguments a) a.SetResult(a.Accept != null && index == 0);
                else if (dialog is ActionSheetArguments s) s.SetResult(choice);
                else if (dialog is PromptArguments p) p.SetResult(index == 0 ? text ?? p.InitialValue : null);
            });
        }

        static void AddDialog(object dialog) { lock (gate) { dialogs.Add(dialog); Monitor.PulseAll(gate); } }

        // What a renderer does: every page of the app is platform-enabled (flushes queued alerts), and the page on
        // screen gets Appearing / the one that left gets Disappearing. Popups lie over the page without hiding it
        // (the popup stand-in sends their own Appearing/Disappearing). Returns true when something changed.
        static bool SyncPages()
        {
            var app = Application.Current;
            if (app?.MainPage == null) return false;
            var changed = false;
            var pages = new List<Page> { app.MainPage };
            pages.AddRange(app.NavigationProxy.ModalStack);
            pages.AddRange(PopupStack?.Invoke() ?? new Page[0]);
            for (var i = 0; i < pages.Count; i++)
            {
                if (!pages[i].IsPlatformEnabled) { pages[i].IsPlatformEnabled = true; changed = true; }
                pages.AddRange(((IElementController)pages[i]).LogicalChildren.OfType<Page>());
            }
            var root = PageUnderPopups;
            var leaf = Leaf(root);
            if (root == shownRoot && leaf == shownLeaf) return changed;
            if (leaf != shownLeaf) shownLeaf?.SendDisappearing();
            if (root != shownRoot) shownRoot?.SendDisappearing();
            shownRoot = root;
            shownLeaf = leaf;
            root.SendAppearing();
            leaf.SendAppearing();
            return true;
        }

        static bool IsIdle()
        {
            var now = clock.ElapsedMilliseconds;
            return queue.Count == 0 && !executing && (timers.Count == 0 || timers[0].Due > now + 50)
                && (asyncOps == 0 || dialogs.Count > 0 || popupOpen || now - lastWork > 3000);
        }

        static void Post(Action action)
        {
            lock (gate) { queue.Enqueue(action); Monitor.PulseAll(gate); }
        }

        static void Schedule(TimeSpan delay, Action action)
        {
            lock (gate)
            {
                timers.Add((clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds, ++seq, action));
                timers.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Seq.CompareTo(b.Seq));
                Monitor.PulseAll(gate);
            }
        }

        // Runs `action` on the main thread and waits for it; its exception is rethrown here.
        static void Invoke(Action action)
        {
            if (Thread.CurrentThread == mainThread) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (true)
                    {
                        var now = clock.ElapsedMilliseconds;
                        if (queue.Count > 0) { next = queue.Dequeue(); break; }
                        if (timers.Count > 0 && timers[0].Due <= now) { next = timers[0].Act; timers.RemoveAt(0); break; }
                        Monitor.Wait(gate, timers.Count > 0 ? (int)(timers[0].Due - now) : Timeout.Infinite);
                    }
                    executing = true;
                }
                try { next(); }
                catch (Exception e)
                {
                    if (OnError != null) OnError(e);
                    else lock (gate) errors.Add(e);
                }
                var popups = PopupStack?.Invoke()?.Count > 0;
                lock (gate) { executing = false; popupOpen = popups; lastWork = clock.ElapsedMilliseconds; Monitor.PulseAll(gate); }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => HostPlatform.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref asyncOps);
            public override void OperationCompleted() => Interlocked.Decrement(ref asyncOps);
            public override SynchronizationContext CreateCopy() => this;
        }

        sealed class Services : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != mainThread;
            /// <summary>
            /// This is always Light, whatever the device setting. On Android the requested theme
            /// follows the system's night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public Ticker CreateTicker() => new InstantTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new UserStore();
            /// <summary>
            /// This only records the URI. The Android platform hands the URI to the system to open
            /// in another app, which never happens here.
            /// </summary>
            public void OpenUriAction(Uri uri) { lock (gate) openedUris.Add(uri.ToString()); }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick() { if (callback()) Schedule(interval, Tick); }
                Schedule(interval, Tick);
            }

            public void QuitApplication() => QuitRequested = true;
            /// <summary>
            /// Every view measures 100 by 20, and the width and height constraints are ignored. On
            /// Android the size comes from measuring the view's native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        // No animations on this platform: every animation finishes at once (as with Android's animator scale 0).
        sealed class InstantTicker : Ticker
        {
            public override bool SystemEnabled => false;
            protected override void EnableTimer() => Post(SendFinish);
            protected override void DisableTimer() { }
        }

        sealed class HostDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
        {
            /// <summary>
            /// The orientation is fixed at Portrait and never changes. On Android it follows the
            /// device as it rotates.
            /// </summary>
            public HostDeviceInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
            /// <summary>
            /// These screen sizes and the scaling factor are fixed phone values. On Android they
            /// are read from the device's display metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var dictionary = new ResourceDictionary();
                foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                    Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                    dictionary[key] = new Style(typeof(Label));
                return dictionary;
            }
        }

        // Application storage in a folder under the temp directory.
        sealed class UserStore : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Path.GetTempPath(), "LabelPrinter.Host.store", path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
