using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Clock;
using FormsHost;
using NewClock.Data;
using NewClock.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace NewClock.Tests
{
    public class MainPageTests
    {
        [Fact]
        public void FirstStartShowsAndSavesTheDefaultCitiesWithTheirTimeNow()
        {
            using (var host = new TestHost())
            {
                var since = DateTime.UtcNow;
                var app = new App();
                app.SendStart();
                var navigation = (NavigationPage)app.MainPage;
                Assert.Equal("World Clock", navigation.CurrentPage.Title);
                // A done that is already true gives a single pass: queued work runs and the page
                // gets Appearing. LoadClocks has therefore started and shown the overlay, but its
                // requests are still pending.
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(5), () => true));
                Assert.True(navigation.CurrentPage.FindByName<View>("overlay").IsVisible);
                // Without done, Run returns only once no posted operation is under way and the
                // queue is empty, that is, after every await in LoadClocks has completed.
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                Assert.False(navigation.CurrentPage.FindByName<View>("overlay").IsVisible);

                var defaults = JsonHelper.DefaltData();
                // An exact match with the default string shows that the first start wrote the
                // defaults.
                Assert.Equal(JsonHelper.DefaltDataString(), FileHelper.ReadData());
                var rows = FormsPlatform.Rows(TestHost.List(navigation.CurrentPage));
                // In MainPage's rows, label 0 is the city, 1 the country, 2 the date and 3 the
                // time.
                Assert.Equal(defaults.Select(c => c.CT), rows.Select(r => r[0]));
                for (var i = 0; i < defaults.Count; i++)
                {
                    Assert.Equal(defaults[i].CN, rows[i][1]);
                    Assert.Contains(rows[i][2], TestHost.LocalTimes(since, defaults[i].ZN, "dd MMM yyyy"));
                    Assert.Contains(rows[i][3], TestHost.LocalTimes(since, defaults[i].ZN, "HH:mm"));
                }

                // The rows tick on while the page is shown.
                var clock = ((IEnumerable<ClockMaster>)TestHost.List(navigation.CurrentPage).ItemsSource).First();
                // The row's time is overwritten and Run waits up to 3 s for the one-second timer
                // to rewrite it, which proves the timer keeps ticking while the page is shown.
                clock.Time = "stale";
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(3), () => clock.Time != "stale"));
                // The hour is taken again from the present moment, because the tick may fall in a
                // different hour from since.
                var hour = int.Parse(TestHost.LocalTimes(DateTime.UtcNow, defaults[0].ZN, "HH")[0]);
                Assert.Equal(hour >= 6 && hour < 18 ? "Orange" : "DarkBlue", clock.ColorIndicator);
            }
        }

        [Fact]
        public void SearchFillsThePickerAndAPickedCityIsSavedAndShown()
        {
            using (var host = new TestHost())
            {
                var page = host.Start().CurrentPage;
                var elements = FormsPlatform.Walk(page).ToList();
                var picker = elements.OfType<Picker>().Single();
                Assert.Equal(JsonHelper.GetAllCity().Count, picker.Items.Count);

                // "zeal" matches "New Zealand" without regard to case, and the expected result is
                // Auckland alone.
                elements.OfType<Entry>().Single().Text = "zeal";
                ((IButtonController)elements.OfType<Button>().Single(b => b.Text == "Search")).SendClicked();
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                Assert.Equal(new[] { "Auckland" }, picker.Items);

                var since = DateTime.UtcNow;
                // Setting SelectedIndex fires OnCityPicked, which appends Auckland (ID 27) after
                // the four defaults (IDs 1 to 4) and reloads the rows.
                picker.SelectedIndex = 0;
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                var saved = JsonConvert.DeserializeObject<List<CityDetail>>(FileHelper.ReadData());
                Assert.Equal(new[] { 1, 2, 3, 4, 27 }, saved.Select(c => c.ID));
                var row = FormsPlatform.Rows(TestHost.List(page)).Last();
                Assert.Equal(new[] { "Auckland", "New Zealand" }, row.Take(2));
                Assert.Contains(row[2], TestHost.LocalTimes(since, "Pacific/Auckland", "dd MMM yyyy"));
                Assert.Contains(row[3], TestHost.LocalTimes(since, "Pacific/Auckland", "HH:mm"));

                // A city already saved is not added twice; an empty search brings the bundled list back.
                picker.ItemsSource = JsonHelper.GetAllCity();
                picker.SelectedIndex = 0;
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                Assert.Equal(5, JsonConvert.DeserializeObject<List<CityDetail>>(FileHelper.ReadData()).Count);
                elements.OfType<Entry>().Single().Text = "";
                ((IButtonController)elements.OfType<Button>().Single()).SendClicked();
                // The empty search restores the full bundled list without a service call.
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                Assert.Equal(JsonHelper.GetAllCity().Count, picker.Items.Count);
            }
        }

        [Fact]
        public void WithNoServiceTheRowsReadErrorAndASearchShowsTheAlert()
        {
            using (var host = new TestHost(withService: false))
            {
                var page = host.Start().CurrentPage;
                // With no service, each of the four default rows reads "Error".
                Assert.Equal(4, FormsPlatform.Rows(TestHost.List(page)).Count);
                Assert.All(FormsPlatform.Rows(TestHost.List(page)), row => Assert.Equal("Error", row.Last()));
                // Running 1.5 s lets the timer tick at least once, and the rows still read "Error"
                // because ShowTimes skips them.
                host.Platform.Run(TimeSpan.FromSeconds(1.5), () => false);
                Assert.All(FormsPlatform.Rows(TestHost.List(page)), row => Assert.Equal("Error", row.Last()));

                var elements = FormsPlatform.Walk(page).ToList();
                elements.OfType<Entry>().Single().Text = "york";
                ((IButtonController)elements.OfType<Button>().Single()).SendClicked();
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                // The whole Said list is compared, so the failed search raised exactly this one
                // alert, answered with OK.
                Assert.Equal(new[] { "Alert \"World Clock\": Unable to process your request.Please try again or email to developer. [OK]" }, FormsPlatform.Said);
            }
        }

        [Fact]
        public void DetailOpensTheDetailView()
        {
            using (var host = new TestHost())
            {
                var navigation = host.Start();
                ((IMenuItemController)navigation.CurrentPage.ToolbarItems.Single(t => t.Text == "Detail")).Activate();
                Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                Assert.IsType<DetailView>(navigation.Navigation.NavigationStack.Last());
                Assert.Equal("World Clock - Detail", navigation.CurrentPage.Title);
                // DetailView lists the four saved defaults.
                Assert.Equal(4, FormsPlatform.Rows(TestHost.List(navigation.CurrentPage)).Count);
            }
        }

        [Fact]
        public void MenuItemsReachTheDevice()
        {
            using (var host = new TestHost())
            using (var screen = new StringWriter())
            {
                var page = host.Start().CurrentPage;
                var console = Console.Out;
                Console.SetOut(screen);
                try
                {
                    // The secondary items run in toolbar order (feedback, help, share, rate),
                    // which the expected lines below follow.
                    foreach (var item in page.ToolbarItems.Where(t => t.Order == ToolbarItemOrder.Secondary))
                        ((IMenuItemController)item).Activate();
                    Assert.True(host.Platform.Run(TimeSpan.FromSeconds(30)));
                }
                finally
                {
                    Console.SetOut(console);
                }
                var store = "https://play.google.com/store/apps/details?id=com.example.worldclock";
                var body = "body \"Type you suggestion/feedback/problem here\"";
                // The share line has two spaces because the request's Text is empty. Empty entries
                // are removed when the output is split.
                Assert.Equal(new[]
                {
                    $"Mail composer: to feedback@worldclock.example; subject \"World Clock - Feedback\"; {body}",
                    $"Mail composer: to feedback@worldclock.example; subject \"Skill Test - Query\"; {body}",
                    $"Share sheet \"Share App Link\":  {store}",
                    $"Browser: {store}"
                }, screen.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }
}
