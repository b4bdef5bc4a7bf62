// Stand-in for the phone's Xamarin.Forms platform (what Forms.Init sets up on Android): the main
// thread's queue, its timers, the alerts and the few device answers Forms asks for. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public class FormsPlatform : SynchronizationContext, IPlatformServices
    {
        /// <summary>
        /// Alerts and action sheets as they came, each answered with its first button.
        /// </summary>
        public static readonly List<string> Said = new List<string>();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly List<Timer> timers = new List<Timer>();
        int operations;
        Page shown;

        class Timer
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Tick;
        }

        class Ticker0 : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        static FormsPlatform()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Said, Page.AlertSignalName, (page, alert) =>
            {
                Said.Add($"Alert \"{alert.Title}\": {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                alert.SetResult(alert.Accept != null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Said, Page.ActionSheetSignalName, (page, sheet) =>
            {
                var first = sheet.Buttons.FirstOrDefault() ?? sheet.Cancel;
                Said.Add($"Action sheet \"{sheet.Title}\": {string.Join(", ", sheet.Buttons)} [{first}]");
                sheet.SetResult(first);
            });
        }

        /// <summary>
        /// Makes this thread the phone's main thread, as Forms.Init does before the app is created.
        /// </summary>
        public static FormsPlatform Init()
        {
            var platform = new FormsPlatform();
            Device.PlatformServices = platform;
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            SetSynchronizationContext(platform);
            Said.Clear();
            return platform;
        }

        /// <summary>
        /// The main thread's loop: runs queued work and due timers, and sends Appearing to the page
        /// the app comes to show (Disappearing to the one before), until done holds or, with no
        /// done, until nothing is queued or under way; false when the time runs out first.
        /// </summary>
        public bool Run(TimeSpan limit, Func<bool> done = null)
        {
            var end = DateTime.UtcNow + limit;
            while (true)
            {
                while (queue.TryTake(out var action))
                    action();
                foreach (var timer in timers.Where(t => t.Due <= DateTime.UtcNow).ToList())
                {
                    timer.Due += timer.Interval;
                    if (!timer.Tick())
                        timers.Remove(timer);
                }
                ShowCurrentPage();
                if (done?.Invoke() ?? (operations == 0 && queue.Count == 0))
                    return true;
                if (DateTime.UtcNow >= end)
                    return false;
                if (queue.TryTake(out var next, 10))
                    next();
            }
        }

        void ShowCurrentPage()
        {
            var page = Application.Current?.MainPage;
            if (page is NavigationPage navigation)
                page = navigation.CurrentPage;
            if (page == shown)
                return;
            shown?.SendDisappearing();
            shown = page;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        /// <summary>
        /// The element and all that is shown below it; ListView rows are read with Rows.
        /// </summary>
        public static IEnumerable<Element> Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var below in Walk(child))
                    yield return below;
        }

        /// <summary>
        /// The label texts of each row of a ListView, as its templates show them.
        /// </summary>
        public static List<List<string>> Rows(ListView list) =>
            ((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<ViewCell>()
                .Select(cell => Walk(cell.View).OfType<Label>().Select(label => label.Text).ToList()).ToList();

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            queue.Add(() => timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Tick = callback }));
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public Ticker CreateTicker() => new Ticker0();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(widthConstraint, heightConstraint));
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }
}
