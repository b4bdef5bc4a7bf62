using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Clock;
using ClockService;
using FormsHost;
using NewClock.Helpers;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NewClock.Tests
{
    /// <summary>
    /// A fresh phone for one test: the platform stand-in on this thread, an empty saved list
    /// and, unless told otherwise, the clock service stand-in that CLOCK_SERVICE_URL names.
    /// </summary>
    sealed class TestHost : IDisposable
    {
        public readonly FormsPlatform Platform;
        readonly ClockServer service;

        static TestHost()
        {
            // The saved list goes to $HOME/Documents; every test shares it and starts with nothing saved.
            var home = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
        }

        public TestHost(bool withService = true)
        {
            Platform = FormsPlatform.Init();
            FileHelper.SaveData("");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            if (withService)
                service = new ClockServer($"http://127.0.0.1:{port}/");
            Environment.SetEnvironmentVariable("CLOCK_SERVICE_URL", $"http://127.0.0.1:{port}/clock/api/ClockInfo");
        }

        /// <summary>
        /// Starts the app as the phone does and waits until the page shown has done its work.
        /// </summary>
        public NavigationPage Start()
        {
            var app = new App();
            app.SendStart();
            Assert.True(Platform.Run(TimeSpan.FromSeconds(30)));
            return (NavigationPage)app.MainPage;
        }

        /// <summary>
        /// The zone's local time, formatted, at since and now: a screen filled in between shows one of them.
        /// </summary>
        public static string[] LocalTimes(DateTime since, string zone, string format) =>
            new[] { since, DateTime.UtcNow }.Select(t =>
                TimeZoneInfo.ConvertTimeFromUtc(t, TimeZoneInfo.FindSystemTimeZoneById(zone)).ToString(format)).ToArray();

        public static ListView List(Page page) => FormsPlatform.Walk(page).OfType<ListView>().Single();

        public void Dispose()
        {
            service?.Dispose();
            SynchronizationContext.SetSynchronizationContext(null);
        }
    }
}
