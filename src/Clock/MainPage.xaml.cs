/*
 * Main world-clock page. On each appearance it reloads the saved city list, seeding the defaults
 * from JsonHelper when the file is empty, and asks ServiceConnection for each city's offsets. It
 * shows the results as ClockMaster rows in ItemsListView. A one-second timer recomputes each row's
 * time, date and day/night colour from those offsets while the page is shown, and the shown and
 * ticking flags keep at most one timer alive. A search replaces the picker's items with the
 * service's matches, and picking a city appends it to the saved file and reloads the rows. Toolbar
 * items open DetailView or hand off to UtilHelper.
 */
using NewClock.Data;
using NewClock.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Clock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Rows the timer updates. LoadClocks replaces this list only when it finishes, so earlier
        /// ticks work on the previous list, which is empty at first.
        /// </summary>
        List<ClockMaster> clocks = new List<ClockMaster>();
        bool shown;
        /// <summary>
        /// True while a timer is running. The timer clears it itself on its first tick after the
        /// page hides, so reappearing within that second reuses the running timer instead of
        /// starting a second one.
        /// </summary>
        bool ticking;

        public MainPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            shown = true;
            if (!ticking)
            {
                ticking = true;
                // The timer stops at the first tick after the page is hidden.
                Device.StartTimer(TimeSpan.FromSeconds(1), () => { ShowTimes(); return ticking = shown; });
            }
            // The picker goes back to the full bundled list on every appearance, which drops any
            // earlier search result.
            CityPicker.ItemsSource = JsonHelper.GetAllCity();
            // LoadClocks is async void, so this returns before the service answers, and the
            // overlay covers the page meanwhile.
            LoadClocks();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            shown = false;
        }

        /// <summary>
        /// Builds a row for each saved city, saving the defaults on the first start, with the
        /// offsets the clock service gives for now.
        /// </summary>
        async void LoadClocks()
        {
            overlay.IsVisible = true;
            var saved = FileHelper.ReadData();
            // An empty string means nothing has been saved yet. The defaults are written so that
            // later reads, such as the one in OnCityPicked, always find a list.
            if (saved == "")
            {
                saved = JsonHelper.DefaltDataString();
                FileHelper.SaveData(saved);
            }
            var rows = new List<ClockMaster>();
            var service = new ServiceConnection();
            // One timestamp taken before the first request serves every city, so all offsets refer
            // to the same instant.
            var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            foreach (var city in JsonConvert.DeserializeObject<List<CityDetail>>(saved))
            {
                var row = new ClockMaster() { ID = city.ID, city_name = city.CT, country_name = city.CN, timeZoneId = city.ZN };
                // Requests are awaited one at a time in saved order, which keeps the rows in that
                // order.
                var time = await service.GetTime(city.ID, timeStamp);
                // A status other than OK marks the row "Error", which ShowTimes then leaves alone.
                if (time.status == "OK")
                {
                    row.rawOffset = time.rawOffset;
                    row.dstOffset = time.dstOffset;
                    row.timeZoneName = time.timeZoneName;
                }
                else
                    row.Time = "Error";
                rows.Add(row);
            }
            // The rows are built in a separate list and swapped in whole, and ShowTimes fills
            // their times before the ListView receives them.
            clocks = rows;
            ShowTimes();
            ItemsListView.ItemsSource = rows;
            overlay.IsVisible = false;
        }

        void ShowTimes()
        {
            // Rows the service could not answer keep "Error".
            foreach (var row in clocks.Where(c => c.Time != "Error"))
            {
                // For example, rawOffset 19800 plus dstOffset 0 is 5 h 30 min, so 23:00 UTC shows
                // as 04:30 on the next day's date.
                var local = DateTime.UtcNow.AddSeconds(row.rawOffset + row.dstOffset);
                row.Time = local.ToString("HH:mm");
                row.Date = local.ToString("dd MMM yyyy");
                // Local hours 6 through 17 give Orange; for example, the 04:30 above gives
                // DarkBlue.
                row.ColorIndicator = local.Hour >= 6 && local.Hour < 18 ? "Orange" : "DarkBlue";
            }
        }

        async void OnSearchClicked(object sender, EventArgs e)
        {
            // An empty search restores the bundled list without calling the service.
            if (string.IsNullOrEmpty(SearchEntry.Text))
            {
                CityPicker.ItemsSource = JsonHelper.GetAllCity();
                return;
            }
            overlay.IsVisible = true;
            var result = await new ServiceConnection().GetCities(SearchEntry.Text);
            overlay.IsVisible = false;
            // "100" is the success status; on success, Data holds the matching cities as a JSON
            // list.
            if (result.Status == "100")
                CityPicker.ItemsSource = JsonConvert.DeserializeObject<List<CityDetail>>(result.Data);
            else
                await DisplayAlert("World Clock", MessageHelper.ServiceError, "OK");
        }

        void OnCityPicked(object sender, EventArgs e)
        {
            var city = CityPicker.SelectedItem as CityDetail;
            if (city == null)
                return;
            // Duplicates are judged by ID against the saved file, not the shown rows. A city
            // already saved is ignored and nothing reloads.
            var saved = JsonConvert.DeserializeObject<List<CityDetail>>(FileHelper.ReadData());
            if (saved.Any(c => c.ID == city.ID))
                return;
            saved.Add(city);
            FileHelper.SaveData(JsonConvert.SerializeObject(saved));
            LoadClocks();
        }

        async void OnDetailClicked(object sender, EventArgs e)
        {
            // DetailView receives the current UTC instant.
            await Navigation.PushAsync(new DetailView(DateTime.UtcNow));
        }

        void OnFeedbackClicked(object sender, EventArgs e)
        {
            UtilHelper.getInstance.FeedbackEmail();
        }

        void OnHelpClicked(object sender, EventArgs e)
        {
            UtilHelper.getInstance.SendHelpEmail();
        }

        void OnShareClicked(object sender, EventArgs e)
        {
            UtilHelper.getInstance.ShareLink();
        }

        void OnRateClicked(object sender, EventArgs e)
        {
            UtilHelper.getInstance.RateMe();
        }
    }
}
